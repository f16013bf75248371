// Does Unity's part: registers the two scenes, then runs the text player on standard input.
using System;
using UnityEngine;

Scenes.Register();
Player.Run(Console.In);
