/*
 * Supplies the default platform services: a timer, HMAC signing through GameSparksUtil, and a
 * WebSocket.
 */
using GameSparks.Core;
using System;
namespace GameSparks.Platforms
{
    public class DefaultPlatform : PlatformBase
    {
        public DefaultPlatform()
        {
        }

        public override IGameSparksTimer GetTimer()
        {
            return new GameSparksTimer();
        }

        public override String MakeHmac(String stringToHmac, String secret)
        {
            return GameSparksUtil.MakeHmac(stringToHmac, secret);
        }

        /// <summary>
        /// The callbacks are handed to the socket before it is returned, so the caller gets a
        /// socket that is already configured.
        /// </summary>
        public override IGameSparksWebSocket GetSocket(String url, Action<String> messageReceived, Action closed, Action opened, Action<String> error)
        {
            GameSparksWebSocket s = new GameSparksWebSocket();
            s.Initialize(url, messageReceived, closed, opened, error);
            return s;
        }
    }
}
