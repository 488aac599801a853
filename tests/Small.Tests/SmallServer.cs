using System;
using JalvaVel;
using Server.Tests;
using Xunit;

namespace Small.Tests
{
    /// <summary>The server tests' LordaliaServer on 127.0.0.1 (ServerFixture), with the client core's SdlDB.DBServer pointed at it.</summary>
    [CollectionDefinition("SmallServer")]
    public class SmallServerCollection : ICollectionFixture<ServerFixture>
    {
        public static void Connect(ServerFixture pFixture)
        {
            // The server answers in this process: a forms context on the test's thread would hold its replies.
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
            Uri lAddress = pFixture.Host.Description.Endpoints[0].Address.Uri;
            SdlDB.CreateChannelFactory(lAddress.Authority + lAddress.AbsolutePath);
            SdlDB.Active = true;
        }
    }
}
