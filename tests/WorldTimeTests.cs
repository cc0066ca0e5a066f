/*
 * Runs WorldTimeManager.GetWorldTime against loopback addresses: the private static server list is
 * swapped through reflection and Config.NTP_CHECK_ENBALE set per test, and Dispose puts both back.
 * Query starts the coroutine with a callback that stores into mResult, and Run advances frames and
 * the scheduler until that value arrives. The cases cover the check turned off, a local UDP
 * responder answering one hour ahead over IPv4 and IPv6, and no answer at all.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// GetWorldTime with its server list pointed at this machine; nothing leaves it.
public class WorldTimeTests : IDisposable
{
    static readonly FieldInfo Servers = typeof(WorldTimeManager).GetField("NTP_SERVER_URL_LIST", BindingFlags.Static | BindingFlags.NonPublic);
    /// <summary>
    /// xUnit builds a new instance per test, so these capture the values from before each test for
    /// Dispose to restore.
    /// </summary>
    readonly object mServers = Servers.GetValue(null);
    readonly bool mWasOn = Config.NTP_CHECK_ENBALE;
    /// <summary>
    /// Stays null until the GetWorldTime callback runs.
    /// </summary>
    long? mResult;

    public void Dispose()
    {
        Servers.SetValue(null, mServers);
        Config.NTP_CHECK_ENBALE = mWasOn;
    }

    WorldTimeManager Query(bool ntp, string server = "127.0.0.1")
    {
        // Fresh runs first, so the server list and flag are set after the singletons are cleared.
        TestEnv.Fresh();
        Servers.SetValue(null, new List<string> { server });
        Config.NTP_CHECK_ENBALE = ntp;
        var manager = new GameObject("WorldTime").AddComponent<WorldTimeManager>();
        manager.StartCoroutine(manager.GetWorldTime(t => mResult = t));
        return manager;
    }

    // Frames until the callback comes, ticking the scheduler as InitializerComponent does; the
    // query runs on threads, so real time passes too.
    void Run(float frame, int frames)
    {
        for (int i = 0; i < frames && mResult == null; i++)
        {
            // The sleep gives the query's threads real time to work between frames.
            Thread.Sleep(10);
            EngineLoop.Step(frame);
            SchedulerManager.Instance.Update();
        }
    }

    [Fact]
    public void WithNtpCheckOffWorldTimeIsLocalTime()
    {
        WorldTimeManager manager = Query(false);
        Run(TestUnits.Frame, 300);
        // Timestamps are in milliseconds, so this allows a one-second difference.
        Assert.True(Math.Abs(mResult.Value - Utils.TimestampNow()) < 1000);
        Assert.True(Math.Abs(manager.TimestampNow() - Utils.TimestampNow()) < 1000);
        Assert.True(manager.IsWorldTimeSafe());
    }

    // The server's address may be IPv6, as the name lookup gives on IPv6-preferring networks.
    [Theory]
    [InlineData("127.0.0.1")]
    [InlineData("::1")]
    public void NtpAnswerSetsTheWorldTimeOffset(string server)
    {
        using (var responder = new UdpClient(new IPEndPoint(IPAddress.Parse(server), 123)))
        {
            // The 5-second receive timeout ends the thread through the caught SocketException if
            // no request comes; Join waits 6 seconds, longer than that.
            responder.Client.ReceiveTimeout = 5000;
            var thread = new Thread(() =>
            {
                try
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] packet = responder.Receive(ref from);
                    // Transmit time, seconds since 1900 and their fraction, one hour ahead.
                    TimeSpan since = DateTime.UtcNow.AddHours(1) - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    ulong seconds = (ulong)since.TotalSeconds;
                    // The fraction is the part-second scaled by 2^32: half a second gives
                    // 0x80000000.
                    ulong fraction = (ulong)((since.TotalSeconds - seconds) * 0x100000000L);
                    for (int i = 0; i < 4; i++)
                    {
                        // Bytes 40 to 47 of the 48-byte reply carry the transmit time, big-endian,
                        // seconds then fraction.
                        packet[40 + i] = (byte)(seconds >> (24 - 8 * i));
                        packet[44 + i] = (byte)(fraction >> (24 - 8 * i));
                    }
                    responder.Send(packet, 48, from);
                }
                catch (SocketException)
                {
                }
            });
            thread.IsBackground = true;
            thread.Start();
            WorldTimeManager manager = Query(true, server);
            Run(TestUnits.Frame, 300);
            thread.Join(6000);

            // One hour ahead is 3,600,000 ms above local time.
            Assert.True(Math.Abs(mResult.Value - Utils.TimestampNow() - 3600 * 1000L) < 1000);
            Assert.True(Math.Abs(manager.TimestampNow() - Utils.TimestampNow() - 3600 * 1000L) < 1000);
            Assert.True(manager.IsWorldTimeSafe());
        }
    }

    [Fact]
    public void NoAnswerTimesOutAfterTenSecondsWithZero()
    {
        WorldTimeManager manager = Query(true);
        long? second = null;
        // A second query started while the first is pending never calls back, as the later Null
        // check shows.
        manager.StartCoroutine(manager.GetWorldTime(t => second = t));
        // Nine one-second frames give no result yet; two more deliver 0, after about ten seconds.
        Run(1f, 9);
        Assert.Null(mResult);
        Run(1f, 2);
        Assert.Equal((long?)0, mResult);
        Assert.Null(second);
        // With no answer the time is not safe, and TimestampNow falls back to local time.
        Assert.False(manager.IsWorldTimeSafe());
        Assert.True(Math.Abs(manager.TimestampNow() - Utils.TimestampNow()) < 1000);
    }
}
