using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmShdcoWCF;
using Xunit;
namespace KNmShdcoBD.Tests
{
    /// <summary>
    /// Each test hosts the stand-in service on a free loopback port and drives KNmShdco as a COM
    /// client does. The service writes each call it receives to the console, which is read here.
    /// </summary>
    public class KNmShdcoTests : IDisposable
    {
        /// <summary>
        /// Reconnecting calls end their COMException message with this text when the connection was
        /// lost.
        /// </summary>
        const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        readonly Consola consola = new Consola();
        readonly KNmShdco appServer = new KNmShdco();
        /// <summary>
        /// Kept so that Reiniciar reopens the service on the address the client already points at.
        /// </summary>
        readonly string port;
        ServiceHost host;

        /// <summary>
        /// The service's console. Al, when set, runs on each line the service writes, while the
        /// call that wrote it is still on the server.
        /// </summary>
        class Consola : StringWriter
        {
            /// <summary>
            /// Called synchronously from WriteLine, on the service's thread, so
            /// OperationContext.Current is the call that wrote the line.
            /// </summary>
            public Action<string> Al;

            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                // The line is written first, so it is already in the buffer when Al runs.
                if (Al != null) Al(value);
            }
        }

        public KNmShdcoTests()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped before
            // hosting so that the service can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            // Set before any call, so every line the service writes is captured.
            Console.SetOut(consola);
            host = KNmShdcoService.Hospedar(port);
            appServer.Set_Appserver("localhost", port);
        }

        public void Dispose()
        {
            // Abort ends the host at once without waiting for open sessions.
            host.Abort();
        }

        int Login(string password)
        {
            object dataOut;
            string txtError;
            // The user is always "ana"; only the password varies, so a test can make a later
            // automatic login fail.
            return appServer.ProgramLogin(new object[] { "ana", password }, out dataOut, out txtError);
        }

        /// <summary>
        /// Closes the service host and opens it again on the same port, so the client's session is lost.
        /// </summary>
        void Reiniciar()
        {
            // The new host has no session, so its first call from the client finds usuario null or
            // the connection gone.
            host.Close();
            host = KNmShdcoService.Hospedar(port);
        }

        [Fact]
        public void ProgramLogin_AcceptsAndRefuses()
        {
            object dataOut;
            string txtError;
            // An empty password makes the service return 1 with "Falta la clave", which reaches
            // the caller unchanged.
            Assert.Equal(1, appServer.ProgramLogin(new object[] { "ana", "" }, out dataOut, out txtError));
            Assert.Equal("Falta la clave", txtError);
            Assert.Equal(0, appServer.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out txtError));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            // A lost connection during the login is not raised: the caller gets 0, an output of 0
            // and the exception's text.
            Reiniciar();
            Assert.Equal(0, appServer.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out txtError));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(txtError);
        }

        [Fact]
        public void AS_GetRecords_SendsConvertedInputAndClearsParams()
        {
            Login("secreto");
            int recsOut;
            object pars = DBNull.Value;
            object ownerData = "";
            // A null CommandText arrives as "", and DBNull.Value params arrive as [""]. RecsOut is
            // the Count of 5 that the service echoes.
            Assert.Equal("ana: AS_GetRecords(\"Clientes\", 5, 0, \"\", [\"\"], \"\")", appServer.AS_GetRecords("Clientes", 5, out recsOut, 0, null, ref pars, ref ownerData));
            Assert.Equal(5, recsOut);
            pars = new object[] { 1, "x" };
            Assert.Equal("ana: AS_GetRecords(\"Clientes\", -1, 0, \"todos\", [1, \"x\"], \"\")", appServer.AS_GetRecords("Clientes", -1, out recsOut, 0, "todos", ref pars, ref ownerData));
            // The params passed by ref come back as an empty string, not the array that was sent.
            Assert.Equal("", pars);
        }

        [Fact]
        public void ProviderCalls_ReachTheService()
        {
            Login("secreto");
            int errorCount;
            object ownerData = "";
            object pars = "p";
            // The service returns null, which the caller receives as DBNull.Value.
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("Clientes", new byte[] { 1 }, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            // DBNull.Value data arrives as [""], the same as params in AS_GetRecords.
            Assert.Equal("ana: AS_DataRequest(\"Clientes\", [\"\"])", appServer.AS_DataRequest("Clientes", DBNull.Value));
            Assert.Equal("ana: AS_GetProviderNames()", appServer.AS_GetProviderNames());
            Assert.Equal("ana: AS_GetParams(\"Clientes\", \"\")", appServer.AS_GetParams("Clientes", ref ownerData));
            Assert.Equal("ana: AS_RowRequest(\"Clientes\", \"fila\", 2, \"\")", appServer.AS_RowRequest("Clientes", "fila", 2, ref ownerData));
            // AS_Execute returns nothing, so the console shows whether it arrived.
            appServer.AS_Execute("Clientes", "borrar", ref pars, ref ownerData);
            Assert.Contains("AS_Execute(\"Clientes\", \"borrar\", \"p\", \"\")", consola.ToString());
        }

        [Fact]
        public void OtherCalls_ReachTheService()
        {
            Login("secreto");
            object dataOut;
            string error;
            // DBNull.Value becomes the one-element array [""]; the service echoes it back and
            // returns its length, 1.
            Assert.Equal(1, appServer.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
            // A range is used because the server reads its clock at a different instant than the
            // test.
            Assert.InRange(appServer.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            appServer.ActualizarSalidas("P01");
            Assert.Contains("ActualizarSalidas(\"P01\")", consola.ToString());
            appServer.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "x", "A", "ana", out dataOut);
            // The service joins each program with the three strings, separated by spaces.
            Assert.Equal(new object[] { "P1 x A ana", "P2 x A ana" }, (object[])dataOut);
            Assert.Equal(3, appServer.GenerarRMT(new object[] { 1, 2, 3 }));
            appServer.AsignaEmpresa(new object[] { "E1" });
            Assert.Contains("AsignaEmpresa([\"E1\"])", consola.ToString());
            Assert.Equal(1, appServer.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void CallsThatReconnect_LogInAgainAndRetry()
        {
            // Under Mono a lost connection shows as a TimeoutException on the next call, so these
            // are the calls that reconnect on it.
            Login("secreto");
            int count;
            object ownerData = "";
            object pars = DBNull.Value;
            object dataOut;
            string error;
            // The restart drops the session, so the next call meets a lost connection.
            Reiniciar();
            Assert.NotNull(appServer.AS_GetRecords("Clientes", 1, out count, 0, "", ref pars, ref ownerData));
            // The reconnect logs in again with the credentials of the last Login.
            Assert.Contains("ProgramLogin([\"ana\", \"secreto\"])", consola.ToString());
            // The writes are not sent again when the connection is lost after the service ran
            // them: they reconnect, log in again and report the time-out.
            Action[] escrituras =
            {
                () => appServer.AS_ApplyUpdates("Clientes", "delta", 0, out count, ref ownerData),
                () => appServer.EjecutarSQL(new object[] { "insert" }, out dataOut, out error)
            };
            foreach (Action escritura in escrituras)
            {
                string recibida = null;
                // Aborts the service's side of the channel after the first line that is not a
                // login, so the write has reached the server but the client sees the connection
                // lost.
                consola.Al = linea => { if (recibida == null && !linea.StartsWith("ProgramLogin")) { recibida = linea; OperationContext.Current.Channel.Abort(); } };
                // Clearing the buffer makes the following index checks look only at this write's
                // output.
                consola.GetStringBuilder().Clear();
                Assert.EndsWith(Inactividad, Assert.Throws<COMException>(escritura).Message);
                // The first and last positions match only when the write's line appears once, so
                // it was not sent again.
                Assert.Equal(consola.ToString().IndexOf(recibida), consola.ToString().LastIndexOf(recibida));
                Assert.Contains("ProgramLogin([\"ana\", \"secreto\"])", consola.ToString());
            }
        }

        [Fact]
        public void Reconnect_RefusedLoginRaisesServiceText()
        {
            Login("secreto");
            // The refused login leaves the empty password as the one used on reconnect, as the
            // expected message shows.
            Login("");
            Reiniciar();
            int recsOut;
            object pars = DBNull.Value;
            object ownerData = "";
            COMException ex = Assert.Throws<COMException>(() => appServer.AS_GetRecords("Clientes", 1, out recsOut, 0, "", ref pars, ref ownerData));
            Assert.Equal("Falta la clave", ex.Message);
        }

        [Fact]
        public void Errors_BecomeCOMException()
        {
            // Before login, the service's fault text becomes the message unchanged.
            Assert.Equal("La sesion no ha ingresado: llame antes a ProgramLogin", Assert.Throws<COMException>(() => appServer.BuscarFechaServidor()).Message);
            Login("secreto");
            object dataOut;
            // A string passed where the program array goes raises InvalidCastException. The
            // message starts with the type name followed by two spaces.
            Assert.StartsWith("System.InvalidCastException  ", Assert.Throws<COMException>(() => appServer.BuscarPathProgramaArreglo("P1", "", "", "", out dataOut)).Message);
            Reiniciar();
            // BuscarFechaServidor does not reconnect, so after a restart it raises the exception's
            // type name followed by Inactividad.
            Assert.EndsWith("Exception  " + Inactividad, Assert.Throws<COMException>(() => appServer.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Login("secreto");
            appServer.Dispose();
            // After Dispose, a call fails with a message naming ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => appServer.BuscarFechaServidor()).Message);
        }
    }
}
