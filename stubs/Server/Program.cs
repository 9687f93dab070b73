// Stand-in for the shop keepers' back end: starts ShopServer on 127.0.0.1 with a seed file.
// Settings: SEED (the seed file, by default seed.json beside this file), SMS_INBOX (the file the
// "texts" are appended to), UPLOADS (the folder for uploaded images), --urls (the address).
using System;
using System.IO;
using System.Linq;
using sydeNo.Server;

var seed = Environment.GetEnvironmentVariable("SEED") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
var inbox = Environment.GetEnvironmentVariable("SMS_INBOX") ?? Path.Combine(Path.GetTempPath(), "sydeno-sms-inbox.txt");
var uploads = Environment.GetEnvironmentVariable("UPLOADS") ?? Path.Combine(Path.GetTempPath(), "sydeno-uploads");
var urls = args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5080";
ShopServer.Build(ShopServer.Load(seed), inbox, uploads, urls).Run();
