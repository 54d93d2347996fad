// Lo que hace un cliente COM con KNmProrc: Ejemplo.exe <servidor> <puerto> <usuario> <sentencia>
using System;
using System.Runtime.InteropServices;
using KNmProrcBD;

class Ejemplo
{
    static void Main(string[] args)
    {
        using (var kactus = new KNmProrc())
        {
            try
            {
                object datos;
                string error;
                // With fewer than four arguments, the args lookups throw IndexOutOfRangeException,
                // which the catch below does not take.
                kactus.Set_Appserver(args[0], args[1]);
                Console.WriteLine("ProgramLogin: " + kactus.ProgramLogin(new object[] { args[2] }, out datos, out error) + " " + error);
                Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());
                var resultado = kactus.EjecutarSQL(new object[] { args[3] }, out datos, out error);
                // Only a result of 0 leaves datos as an array to join; otherwise error carries the
                // server's message.
                Console.WriteLine("EjecutarSQL: " + resultado + " " + (resultado == 0 ? string.Join(", ", (object[])datos) : error));
            }
            catch (COMException ex)
            {
                // Server-side faults reach the client as COMException, whose Message is the
                // server's text.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
