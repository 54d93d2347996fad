/*
 * Exposes a COM-callable object that passes each call on to a remote WCF service through a channel
 * proxy. It converts COM variants into the object arrays that the service contract expects.
 * Set_Appserver must run first to build the channel, and ProgramLogin keeps its input so that
 * InicializaServer can rebuild the channel and log in again. Some calls retry once after a
 * communication or timeout failure. The others turn each failure into a COMException for the COM
 * caller. Dispose closes the channel, or aborts it if it has faulted.
 */
using System;
using System.ServiceModel;
using KNmProrcBD.ServiceReference;
using System.Runtime.InteropServices;

namespace KNmProrcBD
{
      /// <summary>
      /// Registered for COM with an AutoDual class interface, so both late-bound and early-bound
      /// clients see the public methods. The AS_ methods implement the app-server interface and
      /// match the service contract one to one.
      /// </summary>
      [ComVisible(true)]
      [Guid("8AB49F7E-53B5-4EF8-B7B1-0CCD39539D0E")]
      [ProgId("KNmProrcBD.KNmProrc")]
      [ClassInterface(ClassInterfaceType.AutoDual)]
      public class KNmProrc : IKNmProrc,Midas.IAppServer,IDisposable
      {


      /// <summary>
      /// The channel proxy; it is null until Set_Appserver runs and is replaced on each reconnect.
      /// </summary>
      IKNmProrcWCF com;
      /// <summary>
      /// Fixed session-expired text. For calls that do not retry, it is reported after the
      /// exception type name on timeouts or communication failures, in place of the exception's own
      /// message.
      /// </summary>
      string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

      /// <summary>
      /// The last login input, kept so that InicializaServer can replay the login after the channel
      /// is rebuilt.
      /// </summary>
      object g_data_in;
      /// <summary>
      /// The re-login writes its output and error text into these two fields; nothing else in the
      /// class reads them except the check on the login result.
      /// </summary>
      object g_data_out;
      string g_Txterror;

      /// <summary>
      /// Server and port from the last Set_Appserver call, reused on reconnect.
      /// </summary>
      string g_servidor;
      string g_puerto;


      /// <summary>
      /// Parameterless so that COM can create the object; no channel exists until Set_Appserver is
      /// called.
      /// </summary>
      public KNmProrc(){}

      /// <summary>
      /// Rebuilds the channel and replays the stored login. A login result of 1 throws a
      /// COMException with the returned error text. A communication or timeout failure during the
      /// login makes ProgramLogin return 0, so nothing is thrown here and the caller's retry goes
      /// ahead on the new channel.
      /// </summary>
      private void InicializaServer()
      {

            Set_Appserver(g_servidor, g_puerto);

                int MyLogin = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);

                if (MyLogin == 1)
                    throw new System.Runtime.InteropServices.COMException(g_Txterror);
            

      }


    public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
    {

        // FaultException derives from CommunicationException, so its catch must come first. That
        // way a service-side fault is rethrown instead of starting a reconnect.
        try
        {
            var values = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            // A null result becomes DBNull.Value, which COM marshals as a null variant and not as
            // an empty one.
            if (values == null)
            {
                return DBNull.Value;
            }
            else
            {      
                return values;

            }

        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            // The retry runs inside the catch block. If it fails again, the clauses below do not
            // catch it, and the raw WCF exception leaves the method instead of a COMException.
            InicializaServer();

            var values = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            if (values == null)
            {
                return DBNull.Value;
            }
            else
            {
                return values;

            }
        }
        catch (TimeoutException ex)
        {
            // TimeoutException is not a CommunicationException, so timeouts need their own
            // reconnect-and-retry branch.
            InicializaServer();

            var values = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            if (values == null)
            {
                return DBNull.Value;
            }
            else
            {
                return values;

            }
        }
        catch (Exception ex)
        {
            // The message is the exception type's full name followed directly by its text, with no
            // separator.
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
        }
    }

    public object AS_GetRecords(string ProviderName,
        int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
    {
        // A COM caller may pass a null variant here; the service then receives an empty command
        // text.
        if ((CommandText == null) || (CommandText is DBNull))
        {
            CommandText = "";
        }
        // Example: a DBNull Params becomes "" and is then wrapped below as the one-element array
        // [""]. An object array is forwarded as it is, and any other single value is wrapped the
        // same way.
        if (Params is DBNull)
        {
            Params = "";
        }
        object[] p_params;
        if ((Params is object[]) && !(Params is DBNull))
        {
            p_params = (Object[])Params;
        }
        else
        {
            p_params = new Object[1];
            p_params[0] = Params;

        }
        try
        {
                var values = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_params, ref OwnerData);
                // Params is reset to an empty string for the caller after each successful call, so
                // values the service writes back into p_params are not returned through it.
                Params = "";
                return values;

        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {
            // The retry reuses the p_params array that was already built, so the input is not
            // converted again.
            InicializaServer();
            var values = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_params, ref OwnerData);
            Params = "";
            return values;


        }
        catch (TimeoutException ex)
        {
            InicializaServer();
            var values = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p_params, ref OwnerData);
            Params = "";
            return values;



        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
        }

    }

    public object AS_DataRequest(string ProviderName, object Data)
    {
        object[] DataInput;
        // Any Data that is not DBNull must be an object array. The cast runs outside the try, so
        // an InvalidCastException reaches the caller unwrapped. A null reference passes the check
        // and is forwarded as null.
        if (!(Data is DBNull)){

            DataInput = (object[])Data;
        }
        else{

            DataInput = new Object[1];
            DataInput[0] = "";
        }
        try
        {
           return com.AS_DataRequest(ProviderName, DataInput);
        }
        catch (FaultException ex)
        {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
        }
        catch (CommunicationException ex)
        {

            // Only communication failures are retried here, once, after the channel is rebuilt.
            InicializaServer();
            return com.AS_DataRequest(ProviderName, DataInput);
        }
        catch (TimeoutException ex)
        {

             // Timeouts are not retried; the caller gets the exception type name followed by the
             // session-expired text.
             throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
        }
    }

    public object AS_GetProviderNames()
    {
        try
        {
            return com.AS_GetProviderNames();
        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);

        }
        catch (CommunicationException ex)
        {

            // Reconnects and retries once. A second failure leaves the method unwrapped because it
            // is thrown inside the catch.
            InicializaServer();
                return com.AS_GetProviderNames();
        }
        catch (TimeoutException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);


        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

        }


    }

    public object AS_GetParams(string ProviderName, ref object OwnerData)
    {
        try
        {
            return com.AS_GetParams(ProviderName, ref OwnerData);
        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);



        }
        catch (CommunicationException ex)
        {

            // Same single reconnect-and-retry as the other AS_ calls. OwnerData is passed by ref
            // again, so the retry sees any value the first attempt left in it.
            InicializaServer();
            return com.AS_GetParams(ProviderName, ref OwnerData);
        }
        catch (TimeoutException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);



        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);



        }
    }

    public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
    {



        try
        {
            return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);


        }
        catch (CommunicationException ex)
        {

            // Reconnects and repeats the same row request once; timeouts below are reported
            // without a retry.
            InicializaServer();
            return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
        }
        catch (TimeoutException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);


        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

        }
    }

    /// <summary>
    /// Neither communication failures nor timeouts are retried here; both are turned into
    /// COMExceptions.
    /// </summary>
    public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
    {
        try
        {
            com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);


        }
        catch (CommunicationException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);


        }
        catch (TimeoutException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

        }
    }
  

  
    /// <summary>
    /// Must be called before any other method, because each call goes through com.
    /// </summary>
    public void Set_Appserver(string servidor, string puerto)
      {
       
          g_servidor = servidor;
          g_puerto = puerto;
          // Until this line has run, every call finds com null. The resulting
          // NullReferenceException falls into a catch-all branch and reaches the caller as a
          // COMException that names that type.
          com = new KactusDiscovery.ServiceWrapper<IKNmProrcWCF>(servidor,puerto).Channel;
      }

      public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)  
    {
        try
        {
            // The input is stored before the cast, so it is kept for replay even when the cast
            // then fails.
            g_data_in = p_data_in;
            var arrIn = (object[])p_data_in;

            object[] p_data;

            // The contract uses typed object-array outs; they are copied into the object-typed COM
            // parameters.
            var values = com.ProgramLogin(arrIn, out p_data, out p_txtError);
            p_data_out = p_data;
            
            return values;
 


        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);


        }
        catch (CommunicationException ex)
        {
            // A communication failure returns 0 with the error text instead of throwing.
            // InicializaServer relies on this, because only a result of 1 makes it throw.
            p_data_out = 0;
            p_txtError = ex.Message;
                return 0;
        }
        catch (TimeoutException ex) 
        {
            p_data_out = 0;
            p_txtError = ex.Message;
            return 0;
        }
        catch (Exception ex)
        {
            // Any other failure, including a failed cast of p_data_in, reaches the caller as a
            // COMException.
            throw new System.Runtime.InteropServices.COMException(ex.Message);


        }
    
    }

      public int Generic(object pDataIN, out object pDataOUT)
      {

          object[] DataInput;
          // A DBNull input is sent as the one-element array [""]. Any other value must be an
          // object array, and the cast runs before the try.
          if (pDataIN is DBNull)
          {
              DataInput = new object[1];
              DataInput[0] = "";

          }
          else
          {
              DataInput = (object[])pDataIN;
          }

          try
          {
              object[] pDataOUTTemp;

              var values = com.Generic(DataInput, out pDataOUTTemp);
              pDataOUT = pDataOUTTemp;
              return values;
       
          }
          catch (FaultException ex)
          {
              throw new System.Runtime.InteropServices.COMException(ex.Message);

          }
          catch (CommunicationException ex)
          {
              // Generic never reconnects: communication failures and timeouts are both reported
              // with the session-expired text.
              throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);

          }
          catch (TimeoutException ex)
          {
              throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
          }
          catch (Exception ex)
          {
              throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

          }

      }
      /// <summary>
      /// Returns the date and time supplied by the service. In every error branch, the exception
      /// type name and the message are joined by two spaces.
      /// </summary>
      public DateTime BuscarFechaServidor()
    {
        try
        {
            return com.BuscarFechaServidor();

        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);
 

        }
        catch (CommunicationException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

        }
        catch (TimeoutException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

       }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

        }
    
    }

      public void ActualizarSalidas(string pStCodProg)
    {
        try
        {
            // No retry; on any failure the program code is not resent.
            com.ActualizarSalidas(pStCodProg);
        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);
 

        }
        catch (CommunicationException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

        }
        catch (TimeoutException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

        }
    }


    public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) 
    {
        try
        {
            // The cast is inside the try, so a non-array argument surfaces as a COMException that
            // names InvalidCastException.
            object[] arrPrograma = (object[])pArrPrograma;
            object[] lDataOut;

            com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out lDataOut);
            pDataOUT = lDataOut;
        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);

        }
        catch (CommunicationException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

        }
        catch (TimeoutException ex)
        {

            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

        }

    }

    public int GenerarRMT(object pDataIN) 
    {
        try
        {
            // Returns the service's integer result unchanged; a non-array input fails the cast and
            // is reported through the catch-all branch.
            object[] lDataIn = (object[])pDataIN; 
            return com.GenerarRMT(lDataIn);
        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);


        }
        catch (CommunicationException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

        }
        catch (TimeoutException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }

    public void  AsignaEmpresa(object pDataIN)
    {
        try
        {
            // A void call, so the only result the caller can see is whether an exception is
            // raised.
            object[] lDataIn = (object[])pDataIN;
            com.AsignaEmpresa(lDataIn);
        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);
 

        }
        catch (CommunicationException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

        }
        catch (TimeoutException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

   
        }
        catch (Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

        }

    }

    /// <summary>
    /// Along with AS_ApplyUpdates and AS_GetRecords, one of the few calls that retry after a
    /// timeout as well as after a communication failure.
    /// </summary>
    public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) 
    {
        try
        {
            var lDataIn = (object[])pDataIN;

            object[] lDataOut;
            var values = com.EjecutarSQL(lDataIn, out lDataOut, out pStError);
            pDataOUT = lDataOut;
            return values;

        }
        catch (FaultException ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);
 

        }
        catch (CommunicationException ex)
        {

            InicializaServer();

                // pDataIN is cast again because the first lDataIn is scoped to the try block.
                var lDataIn = (object[])pDataIN;

                object[] lDataOut;
                var values = com.EjecutarSQL(lDataIn, out lDataOut, out pStError);
                pDataOUT = lDataOut;
                return values;
         }
        catch (TimeoutException ex)
        {

            InicializaServer();


            var lDataIn = (object[])pDataIN;

            object[] lDataOut;
            // pStError is an out parameter, so the retry's error text replaces anything the failed
            // attempt left.
            var values = com.EjecutarSQL(lDataIn, out lDataOut, out pStError);
            pDataOUT = lDataOut;
            return values;


        }
        catch (Exception ex)
        {
             throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }

    #region "IDisposable Members"
    private void OnChannelFaulted(object sender, EventArgs e){}

      /// <summary>
      /// A WCF channel that has faulted throws if closed, so it is aborted instead, and a healthy
      /// one is closed normally.
      /// </summary>
      public void Dispose()
      {
          if (com != null)
          {

              // The proxy from the ServiceWrapper is cast to IClientChannel to reach State, Abort
              // and Close.
              if (((IClientChannel)com).State == CommunicationState.Faulted)
              {
                  ((IClientChannel)com).Abort();
              }
              else
              {
                  ((IClientChannel)com).Close();
              }
          }
      }


      #endregion


  }
}
