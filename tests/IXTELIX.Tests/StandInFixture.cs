using System;
using System.Linq;
using System.Net;
using IXTELIX;
using PmcStandIn;
using Xunit;

namespace IXTELIX.Tests
{
    /// <summary>One stand-in controller for the whole run; the tests share it one after another.</summary>
    public sealed class StandInFixture : IDisposable
    {
        public StandIn StandIn { get; } = new StandIn { Bind = IPAddress.Any, Log = _ => { } };

        public StandInFixture()
        {
            StandIn.Start();
        }

        public void Dispose()
        {
            StandIn.Dispose();
        }
    }

    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture> { }

    /// <summary>Base of the tests: a connected PMCCommands and what the stand-in received.</summary>
    [Collection("stand-in")]
    public abstract class StandInTest : IDisposable
    {
        protected readonly StandIn standIn;
        protected readonly PMCCommands pmc = new PMCCommands();

        protected StandInTest(StandInFixture fixture)
        {
            standIn = fixture.StandIn;
            standIn.ClearReplies();
            Assert.True(pmc.ConnectToSpecificPMC("127.0.0.1"));
            standIn.ClearReceived();
        }

        public virtual void Dispose()
        {
            pmc.DisconnectFromPMC();
        }

        /// <summary>Command ids received, low 16 bits, in order.</summary>
        protected int[] Sent()
        {
            return standIn.Received.Select(f => (int)(f.Cmd & 0xFFFF)).ToArray();
        }

        /// <summary>The payload of the last request with this id, as int32 words.</summary>
        protected int[] Words(int cmd)
        {
            byte[] p = Payload(cmd);
            return Enumerable.Range(0, p.Length / 4).Select(i => BitConverter.ToInt32(p, i * 4)).ToArray();
        }

        /// <summary>The payload of the last request with this id.</summary>
        protected byte[] Payload(int cmd)
        {
            return standIn.Received.Last(f => (f.Cmd & 0xFFFF) == cmd).Payload;
        }

        protected static byte[] Body(params int[] words)
        {
            byte[] body = new byte[Math.Max(StandIn.DefaultBodyLength, words.Length * 4)];
            for (int i = 0; i < words.Length; i++) BitConverter.GetBytes(words[i]).CopyTo(body, i * 4);
            return body;
        }
    }
}
