using sydeNo.Mobile.Shared.Contract;
using System;
using Xamarin.Forms;

namespace sydeNo.Mobile.Shared
{
    public static class Utilities
    {
        public static void Subscribe<TArgs>(object subscriber, Events message, Action<TArgs> callback)
        {
            MessagingCenter.Subscribe<object, TArgs>(subscriber, message.ToString(), (sender, args) => callback(args));
        }

        public static void Send<TArgs>(Events message, TArgs args)
        {
            MessagingCenter.Send<object, TArgs>(Application.Current, message.ToString(), args);
        }
    }
}
