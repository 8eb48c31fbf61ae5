/*
 * Creates UDP clients whose sockets always have broadcast and do-not-route enabled, and passes
 * error, information, warning, interactive and power-cycle notifications to whichever handlers
 * have subscribed to static events. Each notifier method raises its event with a null sender and
 * does nothing when no handler is attached. It also discards any exception a handler throws, so a
 * failing subscriber never reaches the caller. Warning and interactive notifications carry an
 * InteractiveEventArgs instance that every handler shares by reference.
 */
using System;
using System.Net.Sockets;

// Suppressing style rules that conflict with LORRETOR conventions
#pragma warning disable IDE1006 // Naming Styles

namespace BriviVia
{
    /// <summary>
    /// Subclasses the standard UdpClient to add default socket options that enable
    /// broadcast and bypass routing on the underlying socket
    /// </summary>
    internal class MyUdpClient : System.Net.Sockets.UdpClient
    {
        /// <summary>
        /// Default constructor for new MyUdpClients, which enables broadcast and
        /// disables routing on the underlying socket.
        /// </summary>
        public MyUdpClient()
        {
            // The base constructor has already created the socket, so the options are applied to
            // it at once: Broadcast allows sending to broadcast addresses, and DontRoute sends
            // only to hosts on directly attached networks without using gateways.
            Socket socket = base.Client;
            socket.SetSocketOption(SocketOptionLevel.Socket,
                                    SocketOptionName.Broadcast,
                                    1);
            socket.SetSocketOption(SocketOptionLevel.Socket,
                                    SocketOptionName.DontRoute,
                                    1);
        }

        /// <summary>
        /// Alternative constructor for new MyUdpClients, which specifies a local endpoint to use.
        /// As with the default constructor, broadcast is enabled and routing is disabled
        /// on the underlying socket
        /// </summary>
        public MyUdpClient(System.Net.IPEndPoint ipLocalEndPoint) : base(ipLocalEndPoint)
        {
            // Here the base constructor has already bound the socket to ipLocalEndPoint, so the
            // same two options are set after binding.
            Socket socket = base.Client;
            socket.SetSocketOption(SocketOptionLevel.Socket,
                                    SocketOptionName.Broadcast,
                                    1);
            socket.SetSocketOption(SocketOptionLevel.Socket,
                                    SocketOptionName.DontRoute,
                                    1);
        }
    }

    internal class InteractiveEventArgs
    {
        public string Message { get; set; }
        /// <summary>
        /// The instance is handed to every subscriber by reference, so the notifier's caller can
        /// read a Response that a handler assigned once the event call returns.
        /// </summary>
        public UserResponse Response { get; set; }

        /// <summary>
        /// When using this constructor, Message and Response must be set after object creation
        /// </summary>
        public InteractiveEventArgs() { }
    }

    internal static class UINotifier
    {
        public static event System.EventHandler<string> EventRaisedForErrors;
        public static event System.EventHandler<string> EventRaisedForInformation;
        public static event System.EventHandler<InteractiveEventArgs> EventRaisedForWarning;
        public static event System.EventHandler<InteractiveEventArgs> EventRaisedForInteractiveMessage;
        public static event System.EventHandler EventRaisedForPowerCycleRequired;

        internal static void UIUpdateWhenErrorsByEvent(string errorMessage)
        {
            // With several subscribers, a handler that throws stops the handlers after it from
            // running, and the exception is discarded here.
            try
            {
                EventRaisedForErrors?.Invoke(null, errorMessage);
            }
            catch (Exception)
            { }
        }

        internal static void UIUpdateWhenInformationByEvent(string infoMsg)
        {
            try
            {
                EventRaisedForInformation?.Invoke((object)null, infoMsg);
            }
            catch (Exception)
            { }
        }

        internal static void UIUpdateWhenWarningsByEvent(InteractiveEventArgs warningArg)
        {
            try
            {
                EventRaisedForWarning?.Invoke(null, warningArg);
            }
            catch (Exception)
            { }
        }

        internal static void UIUpdateWhenInteractiveMessageByEvent(InteractiveEventArgs interactiveMsgArg)
        {
            try
            {
                EventRaisedForInteractiveMessage?.Invoke(null, interactiveMsgArg);
            }
            catch (Exception)
            { }
        }

        internal static void UIUpdateWhenPowerCycleRequiredByEvent()
        {
            try
            {
                // Both the sender and the EventArgs are null, so handlers must not read members of
                // either argument.
                EventRaisedForPowerCycleRequired?.Invoke(null, null);
            }
            catch (Exception)
            { }
        }

    }

}
