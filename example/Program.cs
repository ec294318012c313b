using System;
using System.Globalization;
using UnityEngine;

// the start: an optional first argument sets the seconds a frame takes; each line of standard input is one frame
if (args.Length > 0)
{
    Time.deltaTime = float.Parse(args[0], CultureInfo.InvariantCulture);
}
ExampleScene.Build();
for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
{
    ExampleScene.Frame(line);
}
ExampleScene.Print();
