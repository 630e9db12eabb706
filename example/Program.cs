/*
 * Connects KNmSConc to the application server at the host and port given in the first two
 * arguments, logs in as the third, runs the fourth as a statement, then prints each return code,
 * error text and output, and the server's date.
 */
using System;
using KNmSConcBD;

namespace Example
{
    ///<summary>
    ///Hace la parte del cliente Delphi: argumentos host, puerto, usuario y sentencia
    ///</summary>
    public static class Program
    {
        /// <summary>
        /// Four arguments are needed; with fewer, indexing args throws before anything is printed.
        /// </summary>
        public static void Main(string[] args)
        {
            using (KNmSConc server = new KNmSConc())
            {
                server.Set_Appserver(args[0], args[1]);
                object dataOut;
                string txtError;
                int login = server.ProgramLogin(new object[] { args[2] }, out dataOut, out txtError);
                Console.WriteLine("ProgramLogin: " + login + " " + txtError);
                int result = server.EjecutarSQL(new object[] { args[3] }, out dataOut, out txtError);
                Console.WriteLine("EjecutarSQL: " + result + " " + string.Join(" | ", (object[])dataOut) + " " + txtError);
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            }
        }
    }
}
