// The Delphi client's part: creates KGnAccaj, points it at the application server, logs in and makes a few calls.
// Usage: KGnAccajExample HOST PORT USER
using System;
using System.Text;
using KGnAccajBD;

namespace KGnAccajExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The using block disposes KGnAccaj when it ends, on the early return after a refused
            // login as well.
            using (KGnAccaj server = new KGnAccaj())
            {
                server.Set_Appserver(args[0], args[1]);
                object dataOut;
                string error;
                // The login data is a one-item array holding USER; a result of 0 means accepted,
                // and only then is dataOut read as an array.
                int result = server.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
                Console.WriteLine("ProgramLogin: " + result + (result == 0 ? " " + ((object[])dataOut)[0] : " " + error));
                if (result != 0)
                    return 1;

                // Selects company "01" for the rest of this session.
                server.AsignaEmpresa(new object[] { "01" });
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());

                object ownerData = null;
                int errorCount, recsOut;
                server.AS_ApplyUpdates("clientes", Encoding.UTF8.GetBytes("paquete de clientes"), -1, out errorCount, ref ownerData);
                object parameters = DBNull.Value;
                // The packet read back is cast to byte[], the form in which the call above sent
                // it.
                object packet = server.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + recsOut + " " + Encoding.UTF8.GetString((byte[])packet));
            }
            return 0;
        }
    }
}
