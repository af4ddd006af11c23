/*
 * Connects a KSoActin client to an application server, logs in, and then runs a write, a read, a
 * server-date query and an SQL call, printing each result. The address and user come from the
 * first two command-line arguments, with defaults. Login has to come first, and a rejected login
 * ends the program with exit code 1. The finally block disposes the client whether the calls
 * return or throw.
 */
using System;
using KSoActinBD;

namespace KSoActinExample
{
    // Hace la parte del cliente de escritorio: crea KSoActin, se conecta, ingresa y llama algunos servicios.
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no arguments, the program uses port 8523 on localhost and the user "kactus".
            string direccion = args.Length > 0 ? args[0] : "net.tcp://localhost:8523/KSoActinWCF";
            string usuario = args.Length > 1 ? args[1] : "kactus";
            KSoActin servidor = new KSoActin();
            try
            {
                // The second argument names the endpoint. The tests pass the same name.
                servidor.Set_Appserver(direccion, "KSoActinWCF");
                object datosOUT;
                string error;
                int codigo = servidor.ProgramLogin(new object[] { usuario }, out datosOUT, out error);
                Console.WriteLine("ProgramLogin: " + codigo + " " + error);
                if (codigo != 0) return 1;

                int errores, leidos;
                // These are passed by ref: DBNull.Value goes in as the parameters and an empty
                // string as owner data.
                object owner = "", parametros = DBNull.Value;
                // With the default user, the delta sent is "1;kactus".
                servidor.AS_ApplyUpdates("Empleados", "1;" + usuario, 0, out errores, ref owner);
                Console.WriteLine("AS_ApplyUpdates: 1;" + usuario + " (errores " + errores + ")");
                // A count of -1 asks for every record of the provider.
                object registros = servidor.AS_GetRecords("Empleados", -1, out leidos, 0, "", ref parametros, ref owner);
                Console.WriteLine("AS_GetRecords (" + leidos + "):\n" + registros);
                Console.WriteLine("BuscarFechaServidor: " + servidor.BuscarFechaServidor());
                codigo = servidor.EjecutarSQL(new object[] { "SELECT 1" }, out datosOUT, out error);
                // The first element of datosOUT is printed. With the server in this document, that
                // is the trimmed statement echoed back.
                Console.WriteLine("EjecutarSQL: " + codigo + " " + ((object[])datosOUT)[0] + " " + error);
                return 0;
            }
            finally { servidor.Dispose(); }
        }
    }
}
