// Stand-in for the loyalty service: LoyaltyService [prefix] [access key]
using System;
using System.Threading;
using LoyaltyService;

var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
using var server = new LoyaltyServer(prefix, args.Length > 1 ? args[1] : LoyaltyServer.DefaultKey, Console.Out);
server.Start();
Console.WriteLine($"loyalty service stand-in listening on {prefix}");
Thread.Sleep(Timeout.Infinite);
