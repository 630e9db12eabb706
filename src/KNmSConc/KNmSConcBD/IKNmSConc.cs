using System;
using System.Runtime.InteropServices;
namespace KNmSConcBD
{
    /// <summary>
    /// COM clients bind to this interface by its Guid, so the Guid and the order and signatures of
    /// its members must stay fixed once published. Set_Appserver has to be called first, because in
    /// KNmSConc it creates the service channel that every other member uses. ProgramLogin returns 1
    /// on a communication or timeout failure and puts the message in p_txtError. The array
    /// parameters are passed as object and must hold object[]; Generic also accepts DBNull.
    /// </summary>
    [Guid("CC2B7868-5FCF-457F-B3E2-389CE91DA241"),
    ComVisible(true)]
    public interface IKNmSConc
    {
        /// <summary>
        /// Configura el appserver
        /// </summary>
        void Set_Appserver(string pStHost, string pStPuerto);

        ///<summary>
        ///Metodo para validar el ingreso del usuario de sesion a un programa
        ///</summary>
        ///<param name="p_data_in">Arreglo de entrada de parametros</param>                
        ///<param name="p_data_out">Arreglo de salida de parametros</param>                
        ///<param name="p_txtError">Mensaje de error</param>                        
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        ///<summary>
        ///Metodo para ejecutar sentencias on line
        ///</summary>
        ///<param name="pDataIN">Arreglo de entrada de parametros</param>                
        ///<param name="pDataOUT">Arreglo de salida de parametros</param>                
        int Generic(object pDataIN, out object pDataOUT);

        ///<summary>
        ///Método que regresa la fecha del Servidor
        ///</summary>        
        ///<returns>Fecha/Hora del servidor</returns>
        DateTime BuscarFechaServidor();

        ///<summary>
        ///Metodo para actualizar las salidas de un programa
        ///</summary>
        ///<param name="pStCodProg">Codigo del programa</param>        
        void ActualizarSalidas(string pStCodProg);

        ///<summary>
        ///Metodo para buscar los parametros de un programa
        ///</summary>
        ///<param name="pArrPrograma">Arreglo de entrada de parametros</param>        
        ///<param name="pStParams">parametros</param>                        
        ///<param name="pStTipUsua">tipo de usuario</param>                                
        ///<param name="pStCodUsua">codigo de usuario</param> 
        ///<param name="pDataOUT">Arreglo de salida de parametros</param>                        
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        ///<summary>
        ///Metodo para generar Remotes
        ///</summary>
        ///<param name="pDataIN">Arreglo de entrada de parametros</param>        
        int GenerarRMT(object pDataIN);

        ///<summary>
        ///Metodo que asigna en la session la empresa usada por el usuario logged.
        ///</summary>
        ///<param name="pDataIN">Arreglo de entrada de parametros</param>                        
        void AsignaEmpresa(object pDataIN);

        ///<summary>
        ///Metodo para ejecutar sentencias on line
        ///</summary>
        ///<param name="pDataIN">Objeto con los parametros de la sentencia</param>        
        ///<param name="pDataOUT">Arreglo de salida de parametros</param>                        
        ///<param name="pStError">Capturar mensaje de error</param>                                
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }

}
