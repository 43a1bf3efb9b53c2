/*
 * Creates the KNmShdco COM object, points it at the host and port given as the first two
 * arguments, logs in with the user and password, and then prints the server's date, the provider
 * names and the records of the provider named by the fifth argument. Any COMException that a call
 * raises is printed, and the program exits with code 1.
 */
using System;
using System.Runtime.InteropServices;
using KNmShdcoBD;
namespace Example
{
    /// <summary>
    /// Does the COM client's part: creates KNmShdco, points it at the server, logs in and calls it.
    /// Run: mono example/bin/Debug/net48/Example.exe HOST PORT USER PASSWORD PROVIDER
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            KNmShdco appServer = new KNmShdco();
            try
            {
                appServer.Set_Appserver(args[0], args[1]);
                object dataOut;
                string txtError;
                int login = appServer.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError);
                // A result of 1 means the login was refused and txtError holds the reason; any
                // other result prints dataOut as an object array.
                Console.WriteLine("ProgramLogin: " + login + " " + (login == 1 ? txtError : string.Join(", ", (object[])dataOut)));
                if (login == 1) return 1;
                Console.WriteLine("BuscarFechaServidor: " + appServer.BuscarFechaServidor());
                Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());
                int recsOut;
                object pars = DBNull.Value;
                object ownerData = "";
                // A Count of -1 is passed as given.
                object records = appServer.AS_GetRecords(args[4], -1, out recsOut, 0, null, ref pars, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + records + " RecsOut=" + recsOut);
                appServer.Dispose();
                return 0;
            }
            catch (COMException Ex)
            {
                Console.WriteLine(Ex.Message);
                return 1;
            }
        }
    }
}
