// Stand-ins for the outside servers: an SMS gateway on http://localhost:5080/ and a mail server on
// localhost:2525, where src/appsettings.json points. Each prints what it receives, so a user reads
// the one-time code here. Runs until stopped.
using System;
using System.Net;
using netDumbster.smtp;

var smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithPort(2525).Build();
smtp.MessageReceived += (sender, e) =>
{
    string to = string.Join(", ", (object[])e.Message.ToAddresses);
    Console.WriteLine($"[Mail] To {to}, subject \"{e.Message.Subject}\": {e.Message.MessageParts[0].BodyData}");
};

var listener = new HttpListener();
listener.Prefixes.Add("http://localhost:5080/");
listener.Start();
Console.WriteLine("Stand-ins ready: SMS gateway on http://localhost:5080/, mail server on localhost:2525");

while (true)
{
    var context = listener.GetContext();
    string? number = context.Request.QueryString["pno"];
    string? text = context.Request.QueryString["msgtxt"];
    if (string.IsNullOrEmpty(number) || string.IsNullOrEmpty(text))
    {
        context.Response.StatusCode = 400;
    }
    else
    {
        Console.WriteLine($"[SMS] To {number}: {text}");
    }
    context.Response.Close();
}
