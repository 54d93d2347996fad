/*
 * Runs KNmProrc against an in-process ServidorKactus on a loopback port chosen for each test, so
 * every test begins with a fresh host and a client session that has not logged in. Most tests log
 * in through Ingresar, make one call and compare the result with what the stub computes from the
 * same input. Reiniciar drops the stub's per-session state to test how the client handles a lost
 * session.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KactusServer;
using KNmProrcBD;
using Xunit;

namespace KNmProrcBD.Tests
{
    public class KNmProrcTests : IDisposable
    {
        readonly string puerto;
        ServiceHost host;
        readonly KNmProrc kactus = new KNmProrc();
        object nada, dueno = "dueño";

        public KNmProrcTests()
        {
            // Binding port 0 lets the system pick a free port, which is read back and released so
            // the host can take it.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            host = ServidorKactus.Abrir(puerto);
            kactus.Set_Appserver("localhost", puerto);
        }

        public void Dispose()
        {
            // Dispose_CierraLaConexion has already disposed this client, so here Dispose runs a
            // second time on it.
            kactus.Dispose();
            host.Close();
        }

        int Ingresar(string usuario, out object datos, out string error)
        {
            // Sends the user as pDataIN[0], the element the stub server reads.
            return kactus.ProgramLogin(new object[] { usuario }, out datos, out error);
        }

        void Ingresar()
        {
            string error;
            Assert.Equal(0, Ingresar("ana", out nada, out error));
        }

        void Reiniciar()
        {
            // Closing the host ends its sessions, so the server forgets the user and the stored
            // deltas.
            host.Close();
            host = ServidorKactus.Abrir(puerto);
        }

        string Salida(Action llamada)
        {
            // The in-process stub logs each call to Console, so swapping Console.Out captures it;
            // finally restores the writer if the call throws.
            var anterior = Console.Out;
            var salida = new StringWriter();
            Console.SetOut(salida);
            try { llamada(); }
            finally { Console.SetOut(anterior); }
            return salida.ToString();
        }

        [Fact]
        public void Set_Appserver_ConectaYSinIngresoLaFallaDelServidorLlegaComoCOMException()
        {
            // Only Set_Appserver has run, so the server's "Sesión sin ingreso" fault is expected
            // as a COMException with the same text.
            var ex = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            Assert.Equal("Sesión sin ingreso", ex.Message);
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaVacio()
        {
            object datos;
            string error;
            Assert.Equal(1, Ingresar("", out datos, out error));
            Assert.Equal("Usuario no válido", error);
            Assert.Equal(0, Ingresar("ana", out datos, out error));
            Assert.Equal(new object[] { "ana" }, datos);
        }

        [Fact]
        public void Generic_DevuelveLoRecibido()
        {
            Ingresar();
            object salida;
            Assert.Equal(2, kactus.Generic(new object[] { "a", 7 }, out salida));
            Assert.Equal(new object[] { "a", 7 }, salida);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            Ingresar();
            // Server and test share the machine clock, so the date must fall within the last
            // minute.
            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresa_LleganAlServidor()
        {
            Ingresar();
            // These members return nothing, so their arrival is checked in the server's console
            // log, which has the form name(arguments).
            Assert.Contains("ActualizarSalidas(NOM001)", Salida(() => kactus.ActualizarSalidas("NOM001")));
            Assert.Contains("AsignaEmpresa(E01)", Salida(() => kactus.AsignaEmpresa(new object[] { "E01" })));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnaRutaPorPrograma()
        {
            Ingresar();
            object rutas;
            kactus.BuscarPathProgramaArreglo(new object[] { "nomina", "kactus" }, "", "A", "ana", out rutas);
            Assert.Equal(new object[] { "bin/nomina.exe", "bin/kactus.exe" }, rutas);
        }

        [Fact]
        public void GenerarRMT_DevuelveLaRespuestaDelServidor()
        {
            Ingresar();
            Assert.Equal(3, kactus.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveResultadoOErrorDelServidor()
        {
            Ingresar();
            object datos;
            string error;
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal(new object[] { "select 1" }, datos);
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia vacía", error);
        }

        [Fact]
        public void AS_ApplyUpdates_RespuestaNulaEsDBNullYAS_GetRecordsDevuelveLoGuardado()
        {
            Ingresar();
            int errores, registros;
            object parametros = new object[] { "x", "y" };
            // The stub returns null, which the client is expected to hand back as DBNull.Value;
            // the bytes are stored under "clientes" for this session.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("clientes", new byte[] { 1, 2 }, 0, out errores, ref dueno));
            Assert.Equal(0, errores);
            // The stored delta comes back; registros is the length of Params, 2.
            Assert.Equal(new byte[] { 1, 2 }, kactus.AS_GetRecords("clientes", -1, out registros, 0, "select", ref parametros, ref dueno));
            Assert.Equal(2, registros);
        }

        [Fact]
        public void AS_GetProviderNames_DevuelveLosProveedores()
        {
            Ingresar();
            int errores;
            kactus.AS_ApplyUpdates("clientes", "d", 0, out errores, ref dueno);
            kactus.AS_ApplyUpdates("pedidos", "d", 0, out errores, ref dueno);
            Assert.Equal("clientes,pedidos", kactus.AS_GetProviderNames());
        }

        [Fact]
        public void AS_DataRequest_DevuelveLoRecibido()
        {
            Ingresar();
            Assert.Equal("a,b", kactus.AS_DataRequest("clientes", new object[] { "a", "b" }));
        }

        [Fact]
        public void AS_GetParamsYAS_RowRequest_DevuelvenLoRecibido()
        {
            Ingresar();
            object owner = "dueño";
            Assert.Equal("dueño", kactus.AS_GetParams("clientes", ref owner));
            Assert.Equal("fila", kactus.AS_RowRequest("clientes", "fila", 1, ref owner));
        }

        [Fact]
        public void AS_Execute_DevuelveParams()
        {
            Ingresar();
            object parametros = "";
            kactus.AS_Execute("clientes", "delete", ref parametros, ref dueno);
            // The stub writes CommandText into Params, so the ref argument must come back changed
            // through the client.
            Assert.Equal("delete", parametros);
        }

        [Fact]
        public void Dispose_CierraLaConexion()
        {
            Ingresar();
            kactus.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => kactus.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void DBNullYNuloSeNormalizan()
        {
            Ingresar();
            int registros;
            object parametros = DBNull.Value, salida;
            // A fresh session has nothing stored, so the stub encodes CommandText; empty bytes
            // mean null arrived as "", and registros 1 means DBNull Params arrived as a
            // one-element array.
            Assert.Equal(new byte[0], kactus.AS_GetRecords("clientes", -1, out registros, 0, null, ref parametros, ref dueno));
            Assert.Equal(1, registros);
            Assert.Equal("", kactus.AS_DataRequest("clientes", DBNull.Value));
            // Generic returning 1 and echoing { "" } shows what DBNull becomes; that array also
            // fits AS_DataRequest giving "".
            Assert.Equal(1, kactus.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
        }

        [Fact]
        public void SesionVencida_ReconectaIngresaDeNuevoYReintenta()
        {
            Ingresar();
            int errores, registros;
            object datos, parametros = new object[] { "p" };
            string error;
            kactus.AS_ApplyUpdates("clientes", "viejo", 0, out errores, ref dueno);
            Reiniciar();
            // The call succeeds after the restart, so the client must reconnect, log in again with
            // the earlier user and retry; without that login the stub would fault.
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Reiniciar();
            // Bytes of "select" instead of "viejo" show that the retried call reached a new, empty
            // session.
            Assert.Equal(Encoding.UTF8.GetBytes("select"), kactus.AS_GetRecords("clientes", -1, out registros, 0, "select", ref parametros, ref dueno));
            Reiniciar();
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("clientes", "nuevo", 0, out errores, ref dueno));
            // Only "clientes" is listed, because the restarts left just the last delta.
            Assert.Equal("clientes", kactus.AS_GetProviderNames());
        }

        [Fact]
        public void SesionVencida_SinReintentoDaElMensajeDeInactividad()
        {
            Ingresar();
            Reiniciar();
            object salida;
            // Generic is expected not to be retried: the lost session surfaces as the inactivity
            // message instead.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => kactus.Generic(new object[] { "a" }, out salida)).Message);
        }

        [Fact]
        public void SesionVencida_IngresoRechazadoDaElTextoDelServidor()
        {
            object datos;
            string error;
            // This refused login is the one the client repeats when it reconnects.
            Ingresar("", out datos, out error);
            Reiniciar();
            // After the restart, the repeated login with "" is refused, and the server's refusal
            // text becomes the COMException message.
            Assert.Equal("Usuario no válido", Assert.Throws<COMException>(() => kactus.EjecutarSQL(new object[] { "select 1" }, out datos, out error)).Message);
        }
    }
}
