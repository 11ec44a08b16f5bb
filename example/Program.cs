// Starts the program: `Shapes [--server URL] [--data FOLDER]`, then one command a line on standard
// input (see README); at the end of the input it exits.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

string server = null, data = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--server") server = args[i + 1];
    else if (args[i] == "--data") data = args[i + 1];
}
Host.Setup(server, data);
SceneManager.LoadScene("Start");
Player.Frame();
string line;
while ((line = Console.ReadLine()) != null) Host.Run(line);
