using System;
using UnityEngine;

namespace StellarRaider.Example
{
    /// <summary>
    /// Starts the game on the main menu, then plays one command per line of standard input,
    /// printing the screen after each, until the input ends or the game quits.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scenes.Start();
            Console.WriteLine(Screen.Print());
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Console.WriteLine(Commands.Execute(line));
            }
        }
    }
}
