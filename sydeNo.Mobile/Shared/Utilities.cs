/*
 * Wraps Xamarin MessagingCenter, using Events enum values as message names. Subscribe adapts a
 * one-argument callback, pins the adapter in a weak table keyed by the subscriber and registers
 * it. Send publishes with Application.Current as the sender, and a message reaches a subscriber
 * only when both sides use the same TArgs type.
 */
using sydeNo.Mobile.Shared.Contract;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace sydeNo.Mobile.Shared
{
    public static class Utilities
    {
        // MessagingCenter holds a callback only weakly: each is kept here as long as its subscriber lives.
        static readonly ConditionalWeakTable<object, List<object>> callbacks = new ConditionalWeakTable<object, List<object>>();

        public static void Subscribe<TArgs>(object subscriber, Events message, Action<TArgs> callback)
        {
            Action<object, TArgs> handler = (sender, args) => callback(args);
            callbacks.GetOrCreateValue(subscriber).Add(handler);
            MessagingCenter.Subscribe(subscriber, message.ToString(), handler);
        }

        public static void Send<TArgs>(Events message, TArgs args)
        {
            MessagingCenter.Send<object, TArgs>(Application.Current, message.ToString(), args);
        }
    }
}
