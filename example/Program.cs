// The start: does the Unity scene's part, then runs one command a line from standard input.
using System;

var scene = new Scene();
Console.WriteLine(scene.Layout());
Console.WriteLine(Scene.Commands);
Console.WriteLine(scene.Show());
string command;
while ((command = Console.ReadLine()) != null) {
    scene.Run(command);
    Console.WriteLine(scene.Show());
}
