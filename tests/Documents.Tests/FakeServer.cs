using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace Documents.Tests
{
    /// <summary>
    /// The server the client code talks to (SdlDB.DBServer), answering only what a test gives it: each operation
    /// named in Answers returns what its function gives; any other returns null / the type's default.
    /// </summary>
    public class FakeServer : RealProxy
    {
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();
        public readonly List<string> Calls = new List<string>();

        public FakeServer() : base(typeof(ILordaliaServer)) { }

        public override IMessage Invoke(IMessage pMsg)
        {
            IMethodCallMessage lCall = (IMethodCallMessage)pMsg;
            MethodInfo lMethod = (MethodInfo)lCall.MethodBase;
            Calls.Add(lMethod.Name);
            object[] lArgs = lCall.Args;
            object lResult = null;
            Func<object[], object> lAnswer;
            if (Answers.TryGetValue(lMethod.Name, out lAnswer))
                lResult = lAnswer(lArgs);
            else if (lMethod.ReturnType != typeof(void) && lMethod.ReturnType.IsValueType)
                lResult = Activator.CreateInstance(lMethod.ReturnType);
            return new ReturnMessage(lResult, lArgs, lArgs.Length, lCall.LogicalCallContext, lCall);
        }

        /// <summary>Makes this the client's server, with the reports folder (and its Temp) in a new directory.</summary>
        public string Install()
        {
            typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (ILordaliaServer)GetTransparentProxy());
            SdlDB.Active = true;
            string lDir = Path.Combine(Path.GetTempPath(), "DocumentsTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(lDir, "Temp"));
            Directory.CreateDirectory(Path.Combine(lDir, "Custom", "Temp"));
            SdlDB.DefaultReportsPath = lDir + "/";
            return lDir;
        }

        /// <summary>An object of a server class made without running its constructor (which would read the database).</summary>
        public static T Blank<T>()
        {
            return (T)FormatterServices.GetUninitializedObject(typeof(T));
        }
    }
}
