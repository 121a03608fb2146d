// Stand-in for the GameSparks SDK's Unity platform glue (GameSparks.Platforms, and the timer, socket and
// HMAC helpers of GameSparks.Core): the platform component keeps the player's credentials in PlayerPrefs
// and answers the queued requests once a frame. The socket never connects: there is no network here.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Core
{
    public interface IGameSparksTimer
    {
        void Initialize(int interval, Action callback);
        void Trigger();
        void Stop();
    }

    public interface IGameSparksWebSocket { }

    public class GameSparksTimer : IGameSparksTimer
    {
        Timer timer;
        Action callback;

        public void Initialize(int interval, Action callback)
        {
            this.callback = callback;
            timer = new Timer((state) => Trigger(), null, interval, interval);
        }

        public void Trigger()
        {
            Action c = callback;
            if (c != null) c();
        }

        public void Stop()
        {
            callback = null;
            if (timer != null) timer.Dispose();
        }
    }

    public class GameSparksWebSocket : IGameSparksWebSocket
    {
        /// <summary>
        /// An empty body, so the socket never opens, sends nothing and never calls any of the given
        /// callbacks. The SDK's socket connects to the url and reports through them.
        /// </summary>
        public void Initialize(String url, Action<String> messageReceived, Action closed, Action opened, Action<String> error) { }
    }

    public static class GameSparksUtil
    {
        public static String MakeHmac(String stringToHmac, String secret)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToHmac)));
        }
    }
}

namespace GameSparks.Platforms
{
    public interface IControlledTimer
    {
        void Update(long ticks);
    }

    public abstract class PlatformBase : MonoBehaviour
    {
        public string UserId
        {
            get { return PlayerPrefs.GetString("gamesparks.userid"); }
            set { PlayerPrefs.SetString("gamesparks.userid", value ?? ""); }
        }

        public string AuthToken
        {
            get { return PlayerPrefs.GetString("gamesparks.authtoken"); }
            set { PlayerPrefs.SetString("gamesparks.authtoken", value ?? ""); }
        }

        /// <summary>
        /// Nothing in this stub reads this value, so queued requests never time out. The SDK fails
        /// a request whose reply takes longer than this.
        /// </summary>
        public int RequestTimeoutSeconds { get; set; }

        public abstract IGameSparksTimer GetTimer();
        public abstract String MakeHmac(String stringToHmac, String secret);
        public abstract IGameSparksWebSocket GetSocket(String url, Action<String> messageReceived, Action closed, Action opened, Action<String> error);

        protected void Awake() { GS.Attach(this); }
        protected void Update() { GS.Update(this); }
    }

    /// <summary>The platform GS makes itself when the scene has none.</summary>
    class LocalPlatform : PlatformBase
    {
        public override IGameSparksTimer GetTimer() { return new GameSparksTimer(); }
        public override String MakeHmac(String stringToHmac, String secret) { return GameSparksUtil.MakeHmac(stringToHmac, secret); }
        public override IGameSparksWebSocket GetSocket(String url, Action<String> messageReceived, Action closed, Action opened, Action<String> error)
        {
            GameSparksWebSocket socket = new GameSparksWebSocket();
            socket.Initialize(url, messageReceived, closed, opened, error);
            return socket;
        }
    }
}
