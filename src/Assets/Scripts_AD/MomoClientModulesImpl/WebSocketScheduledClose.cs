/*
 * Adds extension methods that close a WebSocket after a delay unless the close is cancelled. Each
 * socket's pending one-shot timer is kept in a ConditionalWeakTable keyed by that socket.
 */
using System.Runtime.CompilerServices;
using System.Threading;

using WebSocketSharp;

namespace LorvaTo.Client.Chat
{
    // The websocket-sharp build served by NuGet has no scheduled close: the socket closes after the delay unless cancelled.
    public static class WebSocketScheduledClose
    {
        private static readonly ConditionalWeakTable<WebSocket, Timer> timers = new ConditionalWeakTable<WebSocket, Timer>();

        public static void ScheduledClose(this WebSocket socket, int delayMs)
        {
            lock (timers)
            {
                // Any earlier timer is removed first, because ConditionalWeakTable.Add throws when
                // the socket already has an entry. Rescheduling therefore replaces the old delay.
                socket.CancelScheduledClose();
                // A period of Timeout.Infinite makes the timer fire once. Its callback removes its
                // own entry before closing the socket.
                timers.Add(socket, new Timer(_ => { socket.CancelScheduledClose(); socket.Close(); }, null, delayMs, Timeout.Infinite));
            }
        }

        public static void CancelScheduledClose(this WebSocket socket)
        {
            lock (timers)
            {
                Timer timer;
                if (timers.TryGetValue(socket, out timer))
                {
                    timer.Dispose();
                    timers.Remove(socket);
                }
            }
        }
    }
}
