/*
 * Defines the COM-visible contract a COM client calls for server selection, login, generic data
 * calls, server date lookup, program path lookup and SQL execution. Out parameters are typed as
 * object so they reach COM callers as variants.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmProrcBD
{
    [ComVisible(true)]
    [Guid("518E26F6-CB42-4560-B15A-2D593B2F71C7")]
    public interface IKNmProrc
    {

#region " "
        void Set_Appserver(string servidor, string puerto);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);



 

#endregion
    }
}
