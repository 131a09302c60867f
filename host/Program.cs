// The start: plays Unity's part for the game's scripts, reading one command a line (see README).
using System;

Host.Start();
for (string line; (line = Console.ReadLine()) != null && Host.Execute(line);)
{
}
