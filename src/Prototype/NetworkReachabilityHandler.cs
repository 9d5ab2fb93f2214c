/*
 * Holds loading back until the network state allows it. A coroutine loops over
 * Application.internetReachability and shows a localized WarningPanel while it waits: it waits
 * while offline, and on a carrier data network while Wi-Fi-only mode is on. The callback overloads
 * start that coroutine through CoroutineHandler and run the action only if some network is
 * reachable when it ends. isUseWiFiOnly is shared static state, and the panel's accept and cancel
 * handlers can change it, which ends a carrier-network wait on its next check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using Prototype;
using UnityEngine.Events;

namespace Prototype
{
    public static class NetworkReachabilityHandler
    {
        /// <summary>
        /// Starts as true, so carrier data holds loading back until the warning's toggle or its
        /// cancel button clears this flag.
        /// </summary>
        public static bool isUseWiFiOnly = true;        

        /// <summary>
        /// Used by the parameterless overload, so that overload waits for a connection
        /// indefinitely.
        /// </summary>
        private static Func<bool> AlwaysWaitConnection = AlwaysWaitConnetion;

        public static string LangTextWaitNetworkConnection()
        {
            if (Languages.GetLanguage() == Languages.Language.Russian)
                return "Ожидание сетевого подключения";
            else
                return "Waiting for network connection";
        }

        public static IEnumerator WaitAllowLoading()
        {
            return WaitAllowLoading(AlwaysWaitConnection);
        }

        public static IEnumerator WaitAllowLoading(Func<bool> IsStillWaitReachable)
        {
            // Re-checks after each wait, since a network that comes back may be a carrier one that
            // then needs the Wi-Fi check.
            while (true)
            {
                switch (Application.internetReachability)
                {
                    case NetworkReachability.NotReachable:
                        // A false result ends the coroutine while still offline, and
                        // CallbackWhenAllowed then skips its action.
                        if (IsStillWaitReachable())
                        {
                            WarningPanel.Show(NetworkReachabilityHandler.LangTextWaitNetworkConnection(), true);
                            do
                            {
                                yield return null;
                            }
                            while (IsStillWaitReachable() && Application.internetReachability == NetworkReachability.NotReachable);
                            WarningPanel.Hide();
                        }
                        else
                        {
                            yield break;
                        }

                        break;
                    case NetworkReachability.ReachableViaCarrierDataNetwork:
                        if (isUseWiFiOnly)
                        {
                            ShowWarningWiFiOnly();
                            // Only a local area network or a cleared flag ends this loop, so a
                            // full network drop keeps waiting here.
                            do
                            {
                                yield return null;
                            }
                            while (isUseWiFiOnly && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork);
                            WarningPanel.Hide();
                        }
                        else
                        {
                            yield break;
                        }

                        break;
                    // A local area network ends the wait at once.
                    default:
                        yield break;
                }
            }           
        }

        public static void WaitAllowLoadingCallback(Action on_allowed_loading)
        {
            CoroutineHandler.Start(CallbackWhenAllowed(WaitAllowLoading(), on_allowed_loading));
        }

        public static void WaitAllowLoadingCallback(Action on_allowed_loading, Func<bool> IsStillWaitReachable)
        {
            CoroutineHandler.Start(CallbackWhenAllowed(WaitAllowLoading(IsStillWaitReachable), on_allowed_loading));
        }

        static IEnumerator CallbackWhenAllowed(IEnumerator wait, Action on_allowed_loading)
        {
            // The wait can end while offline if the caller's predicate gives up, so reachability
            // is checked again before the action runs.
            yield return wait;
            if (Application.internetReachability != NetworkReachability.NotReachable)
                on_allowed_loading();
        }

        static bool AlwaysWaitConnetion()
        {
            return true;
        }

        private static void ShowWarningWiFiOnly()
        {
            string text, text_btn;
            if (Languages.GetLanguage() == Languages.Language.Russian)
            {
                text = "Рекомендуется использовать только сеть Wi-Fi";
                text_btn = "Использовать Wi-Fi сеть";
            }
            else
            {
                text = "Recommended to use Wi-Fi only";
                text_btn = "Using Wi-Fi only";
            }
            WarningPanel.Show(text, true).SetToggle(text_btn, null, true).OnAccept(WarningMessageAcceptCallback, true).OnCancel(WarningMessageCancelCallback);
        }

        public static void WarningMessageAccept()
        {
            // Copies the panel's toggle state into the flag, so an unchecked toggle lets the
            // carrier-data wait finish.
            WarningPanel.TryGetToggleValue(ref isUseWiFiOnly);
        }

        static UnityAction WarningMessageAcceptCallback = WarningMessageAccept;
        static UnityAction WarningMessageCancelCallback = WarningMessageCancel;

        static void WarningMessageCancel()
        {
            // Turns Wi-Fi-only mode off for all later waits, until something sets the flag again.
            isUseWiFiOnly = false;
        }
    }
}
