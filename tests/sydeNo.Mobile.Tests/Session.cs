using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Plugin.Connectivity;
using sydeNo.Device;
using sydeNo.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sydeNo.Mobile.Tests
{
    /// <summary>
    /// One test's world: the stand-in server on a free port of 127.0.0.1 with the tests' seed, the
    /// app pointed at it by API_BASE_URL, and the stand-in phone that starts the app.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public const string UserData = "{\"IsLoggedIn\":true,\"PhoneNumber\":\"9000000001\",\"Token\":\"t\",\"StoreId\":\"1\",\"StoreName\":\"Test Store\",\"Address1\":\"1 First Street\",\"Address2\":\"Old Town\"}";

        public readonly string Dir = Directory.CreateTempSubdirectory("sydeno-test").FullName;
        public readonly WebApplication Server;
        public readonly Seed State;
        public readonly string Api;
        public Phone Phone { get; private set; }

        public string Inbox => Path.Combine(Dir, "sms-inbox.txt");
        public string PhoneData => Path.Combine(Dir, "phone");

        public Session(bool signedIn = false, string storeId = "1")
        {
            Server = ShopServer.Build(State = ShopServer.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")), Inbox, Path.Combine(Dir, "uploads"), "http://127.0.0.1:0");
            Server.StartAsync().Wait();
            Api = Server.Urls.First() + "/";
            Environment.SetEnvironmentVariable("API_BASE_URL", Api);
            Environment.SetEnvironmentVariable("PHONE_PICTURES", Path.Combine(Dir, "pictures"));
            Environment.SetEnvironmentVariable("PHONE_LOCATION", "12.9,77.5");
            Environment.SetEnvironmentVariable("PHONE_DENY", null);
            CrossConnectivity.Current.SetOffline(false);
            Directory.CreateDirectory(PhoneData);
            if (signedIn)
                File.WriteAllText(Path.Combine(PhoneData, "properties.json"), JsonConvert.SerializeObject(new Dictionary<string, object> { ["UserData"] = UserData.Replace("\"StoreId\":\"1\"", $"\"StoreId\":\"{storeId}\"") }));
        }

        public Session Start()
        {
            Phone?.Dispose();
            Phone = Phone.Start(PhoneData, Inbox);
            return this;
        }

        public string Screen => Phone.Screen();

        /// <summary>Waits until the screen shows the text, and returns the screen.</summary>
        public string WaitFor(string text, int seconds = 15) => WaitForMatch(Regex.Escape(text), seconds).Groups[0].Value == text ? Screen : null;

        /// <summary>Waits until the screen no longer shows the text.</summary>
        public string WaitGone(string text) => WaitForMatch($"^(?![\\s\\S]*{Regex.Escape(text)})").Success ? Screen : null;

        /// <summary>Waits until the screen matches the pattern.</summary>
        public Match WaitForMatch(string pattern, int seconds = 15)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            Match match;
            while (!(match = Regex.Match(Screen, pattern)).Success)
            {
                Assert.True(DateTime.UtcNow < until, $"waited for \"{pattern}\" on:\n{Screen}");
                Thread.Sleep(50);
            }
            return match;
        }

        /// <summary>Waits until no busy indicator shows.</summary>
        public string Settle()
        {
            Thread.Sleep(100);
            var until = DateTime.UtcNow.AddSeconds(15);
            string screen;
            while ((screen = Screen).Contains("(busy)") && DateTime.UtcNow < until)
                Thread.Sleep(50);
            return screen;
        }

        /// <summary>The number of the n-th line (from 0) that holds the text.</summary>
        public int Line(string text, int nth = 0)
        {
            var matches = Regex.Matches(WaitFor(text), @"^\s*(\d+)\. (.*)$", RegexOptions.Multiline).Where(m => m.Groups[2].Value.Contains(text)).ToList();
            return int.Parse(matches[nth].Groups[1].Value);
        }

        /// <summary>Runs a command on the line that holds the text, as a user would on what they see.</summary>
        public void Do(string verb, string text, string argument = "", int nth = 0)
        {
            var answer = Phone.Command($"{verb} {Line(text, nth)} {argument}");
            Assert.True(answer == null, answer);
        }

        /// <summary>Runs a command on the line below the one that holds the text (a field below its label).</summary>
        public void Below(string verb, string label, string argument = "", int nth = 0) =>
            Assert.Null(Phone.Command($"{verb} {Line(label, nth) + 1} {argument}"));

        public void Answer(string button) => Assert.Null(Phone.Command("answer " + button));

        public T Get<T>(string path) => JsonConvert.DeserializeObject<T>(new System.Net.Http.HttpClient().GetStringAsync(Api + path).Result);

        public void Dispose()
        {
            Phone?.Dispose();
            Server.StopAsync().Wait();
            CrossConnectivity.Current.SetOffline(false);
        }
    }
}
