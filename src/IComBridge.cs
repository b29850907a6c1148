/*
 * Declares the COM interface for ComBridge2's own methods: setting up the connection, logging in,
 * and the service-specific calls beyond the Midas.IAppServer ones. The Guid gives COM clients a
 * fixed interface identity.
 */
using System;
using System.Runtime.InteropServices;
namespace ComBridge
{
    [
        ComVisible(true),
        Guid("754B40AE-D050-4EF2-BEB5-59C62994C242")
    ]
    
    public interface IComBridge
    {
        void Set_Appserver(String valueA, String valueB);
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        Int32 Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams,
            String pStTipUsua, String pStCodUsua, out object pDataOUT);
        Int32 GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError);
    }
}
