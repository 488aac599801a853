extern alias JalvaVelClient;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using JalvaVelClient::JalvaVel;
using JalvaVelClient::JalvaVel.LordaliaWCF;

namespace Reports.Tests
{
    /// <summary>
    /// The server the client code talks to (SdlDB.DBServer): each operation named in Answers returns what its function
    /// gives for the call's arguments; any other returns null / the type's default.
    /// </summary>
    internal class FakeServer : RealProxy
    {
        public readonly Dictionary<string, Func<object[], object>> Answers = new Dictionary<string, Func<object[], object>>();

        public FakeServer() : base(typeof(ILordaliaServer)) { }

        public override IMessage Invoke(IMessage pMsg)
        {
            IMethodCallMessage lCall = (IMethodCallMessage)pMsg;
            MethodInfo lMethod = (MethodInfo)lCall.MethodBase;
            object[] lArgs = lCall.Args;
            object lResult = null;
            Func<object[], object> lAnswer;
            if (Answers.TryGetValue(lMethod.Name, out lAnswer))
                lResult = lAnswer(lArgs);
            else if (lMethod.ReturnType != typeof(void) && lMethod.ReturnType.IsValueType)
                lResult = Activator.CreateInstance(lMethod.ReturnType);
            return new ReturnMessage(lResult, lArgs, lArgs.Length, lCall.LogicalCallContext, lCall);
        }

        /// <summary>Makes this the client's server.</summary>
        public void Install()
        {
            typeof(SdlDB).GetField("mDBServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (ILordaliaServer)GetTransparentProxy());
            SdlDB.Active = true;
        }
    }
}
