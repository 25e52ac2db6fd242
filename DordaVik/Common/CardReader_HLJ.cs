/*
 * Late-binds to a COM class found by ProgID and invokes its iReadCardBas method by name through
 * reflection. The constructor looks up the type and creates one instance, which readCardBas
 * reuses. When either is missing or the call fails, readCardBas returns an error text instead of
 * throwing, so results and errors both come back as strings.
 */
using System;
using System.Reflection;
namespace DordaVik.Common
{
    class CardReader_HLJ
    {
        private Type ComType;

        private Object ComInstance;

        private string progID = "SCardDriverHLJ.SCard"; //注册的ProgID

        public CardReader_HLJ()
        {
            // Type.GetTypeFromProgID returns null when the ProgID is not registered, leaving both
            // fields null for readCardBas to report.
            ComType = Type.GetTypeFromProgID(progID);

            if (ComType != null)
            {
                ComInstance = Activator.CreateInstance(ComType);
            }
        }
        public String readCardBas(int type, string hospNO)
        {
            if (ComType == null)
                return "ComType为空！";
            if (ComInstance == null)
                return "ComInstance为空！";

            try
            {


                object[] args = new object[2];
                args[0] = type;
                args[1] = hospNO;
                ParameterModifier[] paramModifier = new ParameterModifier[1];
                paramModifier[0] = new ParameterModifier(2);
                paramModifier[0][0] = true;
                paramModifier[0][1] = true;
                object obj = ComType.InvokeMember("iReadCardBas", BindingFlags.InvokeMethod, null, ComInstance, args, paramModifier, null, null);
                // A null return throws here and is turned into an error text by the catch.
                return obj.ToString();
            }
            catch(Exception e)
            {
                return "异常:" + e.Message;
            }

        }
    }
}
