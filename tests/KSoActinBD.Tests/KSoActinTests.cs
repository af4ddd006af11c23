/*
 * These xUnit tests start the application-server executable under mono on port 8524 and share that
 * one process across the class through IClassFixture. Each test connects a KSoActin client to it.
 * The helpers Conectar and Ingresar set the address and log in, and Ingresar also asserts that the
 * login succeeded. The tests cover login acceptance, a Midas write and read round trip, services
 * that depend on session state, reconnecting after a server restart, server faults surfacing as
 * COMException, and calls after Dispose. Records live in the server's static dictionary, so they
 * persist between tests until the process is restarted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace KSoActinBD.Tests
{
    // Corre el stand-in del servidor de aplicaciones como proceso propio, en un puerto propio.
    public sealed class Servidor : IDisposable
    {
        public const string Direccion = "net.tcp://localhost:8524/KSoActinWCF";
        private Process proceso;

        public Servidor() { Iniciar(); }

        public void Iniciar()
        {
            // The executable path is quoted so a base directory with spaces stays one argument.
            // Port 8524 must match Direccion.
            ProcessStartInfo inicio = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KSoActinWCF.exe") + "\" 8524");
            inicio.UseShellExecute = false;
            inicio.RedirectStandardOutput = true;
            proceso = Process.Start(inicio);
            // This blocks until the server prints its "Escuchando" line, which comes after
            // host.Open. That way no test connects before the server is listening.
            while (!proceso.StandardOutput.ReadLine().StartsWith("Escuchando")) { }
            // The rest of stdout keeps being drained without being awaited. The server writes a
            // line for every call, and a full pipe could stall it.
            proceso.StandardOutput.ReadToEndAsync();
        }

        /// <summary>
        /// Waiting for the process to exit after Kill lets Iniciar start a new server on the same
        /// port.
        /// </summary>
        public void Dispose() { proceso.Kill(); proceso.WaitForExit(); }
    }

    public class KSoActinTests : IClassFixture<Servidor>
    {
        private readonly Servidor servidor;
        public KSoActinTests(Servidor servidor) { this.servidor = servidor; }

        /// <summary>
        /// The client is returned even when login fails, so the caller can check the code and
        /// dispose the client.
        /// </summary>
        private static KSoActin Conectar(string usuario, out int codigo, out object datosOUT, out string error)
        {
            KSoActin com = new KSoActin();
            com.Set_Appserver(Servidor.Direccion, "KSoActinWCF");
            codigo = com.ProgramLogin(new object[] { usuario }, out datosOUT, out error);
            return com;
        }

        private static KSoActin Ingresar(string usuario)
        {
            int codigo; object datosOUT; string error;
            KSoActin com = Conectar(usuario, out codigo, out datosOUT, out error);
            Assert.Equal(0, codigo);
            return com;
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaVacio()
        {
            int codigo; object datosOUT; string error;
            using (Conectar("ana", out codigo, out datosOUT, out error))
            {
                Assert.Equal(0, codigo);
                // On login the server echoes the user as the only output element.
                Assert.Equal(new object[] { "ana" }, (object[])datosOUT);
            }
            using (Conectar("", out codigo, out datosOUT, out error))
            {
                Assert.Equal(1, codigo);
                Assert.Contains("rechazado", error);
            }
        }

        [Fact]
        public void Midas_ApplyUpdatesYGetRecordsConParamsDBNullYUnico()
        {
            using (KSoActin com = Ingresar("ana"))
            {
                int errores, leidos;
                object owner = "";
                // The server returns null here, and the client is expected to deliver it as
                // DBNull.Value.
                Assert.Equal(DBNull.Value, com.AS_ApplyUpdates("Midas", "1;uno", 0, out errores, ref owner));
                com.AS_ApplyUpdates("Midas", "2;dos", 0, out errores, ref owner);
                object parametros = DBNull.Value;
                // A count of -1 returns both deltas joined by "\n". A DBNull Params value comes
                // back as "".
                Assert.Equal("1;uno\n2;dos", com.AS_GetRecords("Midas", -1, out leidos, 0, null, ref parametros, ref owner));
                Assert.Equal(2, leidos);
                Assert.Equal("", parametros);
                parametros = 7;
                // A count of 1 takes only the first record. A non-DBNull Params value such as 7
                // also comes back as "".
                Assert.Equal("1;uno", com.AS_GetRecords("Midas", 1, out leidos, 0, "", ref parametros, ref owner));
                Assert.Equal("", parametros);
                Assert.Contains("Midas", (string)com.AS_GetProviderNames());
                // The server renders an empty array as "{}", so DBNull.Value is expected to arrive
                // there as an empty array.
                Assert.Equal("{}", com.AS_DataRequest("Midas", DBNull.Value));
            }
        }

        [Fact]
        public void Servicios_GenericEmpresaYSQL()
        {
            using (KSoActin com = Ingresar("ana"))
            {
                object datosOUT; string error;
                // Generic echoes its input and returns the input's length. A result of 1 with {""}
                // means DBNull.Value is expected to arrive as a one-element array holding "".
                Assert.Equal(1, com.Generic(DBNull.Value, out datosOUT));
                Assert.Equal(new object[] { "" }, (object[])datosOUT);
                com.AsignaEmpresa(new object[] { "EmpresaA" });
                com.BuscarPathProgramaArreglo(new object[] { "nomina" }, "", "U", "ana", out datosOUT);
                // The server combines the company set by AsignaEmpresa in this same session with
                // each program name.
                Assert.Equal(Path.Combine("EmpresaA", "nomina"), ((object[])datosOUT)[0]);
                // " " is trimmed to an empty statement, which gives code 1.
                Assert.Equal(1, com.EjecutarSQL(new object[] { " " }, out datosOUT, out error));
                Assert.Equal("Sentencia SQL vacía", error);
            }
        }

        [Fact]
        public void Reconexion_IngresaDeNuevoConLosDatosAnteriores()
        {
            using (KSoActin com = Ingresar("ana"))
            {
                // Restarting the server drops the session while the client still holds its
                // channel. The next call is expected to log in again as "ana" against a server
                // whose records are now empty.
                servidor.Dispose();
                servidor.Iniciar();
                int leidos;
                object parametros = DBNull.Value, owner = "";
                Assert.Equal("", com.AS_GetRecords("Reconexion", -1, out leidos, 0, "", ref parametros, ref owner));
                Assert.Equal(0, leidos);
            }
        }

        [Fact]
        public void Errores_FallaDelServidorLlegaComoCOMException()
        {
            // Without ProgramLogin the server throws a FaultException, and the client is expected
            // to surface it as a COMException.
            KSoActin com = new KSoActin();
            com.Set_Appserver(Servidor.Direccion, "KSoActinWCF");
            object datosOUT;
            COMException ex = Assert.Throws<COMException>(() => com.Generic(new object[] { "x" }, out datosOUT));
            Assert.Contains("la sesión no ha ingresado", ex.Message);
            com.Dispose();
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KSoActin com = Ingresar("ana");
            com.Dispose();
            Assert.Throws<COMException>(() => com.BuscarFechaServidor());
        }
    }
}
