/*
 * Replaces SdlDB's private static server channel with a RealProxy that answers in memory and
 * records the SQL sent to it. The test then runs UpdateDBScripts on a temporary folder holding an
 * UpdateDB.json and checks that the INSERT into SsScripts escapes the script's quotes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Xunit;

namespace JalvaVel.Tests
{
    /// <summary>
    /// Stands in for the server channel (SdlDB.DBServer): records the SQL sent with SetDataSet1 and answers every other
    /// operation with its type's default.
    /// </summary>
    internal class RecordingServer : RealProxy
    {
        /// <summary>
        /// Every SQL string passed to SetDataSet1, in the order the calls came in.
        /// </summary>
        public readonly List<string> SetDataSet1Sql = new List<string>();
        /// <summary>
        /// The value returned for CountRows. It is public so a test can change the default of 1.
        /// </summary>
        public int CountRowsResult = 1;

        public RecordingServer() : base(typeof(ILordaliaServer))
        {
        }

        public override IMessage Invoke(IMessage pMessage)
        {
            IMethodCallMessage lCall = (IMethodCallMessage)pMessage;
            Type lReturnType = ((MethodInfo)lCall.MethodBase).ReturnType;
            // The default answer is a zero value for value types and null for reference types.
            // Void is left out because Activator.CreateInstance cannot create it.
            object lResult = lReturnType.IsValueType && lReturnType != typeof(void) ? Activator.CreateInstance(lReturnType) : null;
            if (lCall.MethodName == "SetDataSet1")
            {
                SetDataSet1Sql.Add((string)lCall.Args[0]);
                lResult = 1;
            }
            else if (lCall.MethodName == "CountRows")
            {
                lResult = CountRowsResult;
            }
            // The call's arguments are passed back unchanged, so any out or ref parameters keep
            // the values they came in with.
            return new ReturnMessage(lResult, lCall.Args, lCall.ArgCount, lCall.LogicalCallContext, lCall);
        }

        public void Install()
        {
            // Writes the proxy into SdlDB's private static mDBServer field by reflection. Nothing
            // here puts the old value back afterwards.
            typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, GetTransparentProxy());
        }
    }

    [Collection("SdlDB")]
    public class UpdateScriptTests
    {
        [Fact]
        public void QuotesInAScriptAreDoubledInTheInsert()
        {
            RecordingServer lServer = new RecordingServer();
            lServer.Install();
            // The path ends with a separator so that appending a file name to it gives a valid
            // path.
            string lDir = Path.Combine(Path.GetTempPath(), "jv-scripts-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(lDir);
            // One script whose name and body both contain single quotes.
            File.WriteAllText(lDir + "UpdateDB.json",
                "[{\"mScriptID\":5,\"mName\":\"Fix O'Brien\",\"mReplicationOnly\":false,\"mScript\":\"UPDATE SdContacts SET Lastname='X'\"}]");
            try
            {
                bool lRestart;
                // The restart flag is not checked; only the recorded SQL is.
                SdlDB.UpdateDBScripts(1, lDir, out lRestart);

                string lInsert = lServer.SetDataSet1Sql.Find(S => S.Contains("INSERT INTO SsScripts"));
                Assert.NotNull(lInsert);
                // In the recorded INSERT, each single quote becomes two inside the SQL literal,
                // and the literal is wrapped in outer quotes.
                Assert.Contains("'Fix O''Brien'", lInsert);
                Assert.Contains("'UPDATE SdContacts SET Lastname=''X'''", lInsert);
            }
            finally
            {
                Directory.Delete(lDir, true);
            }
        }
    }
}
