using System;
using ProtectedVariables;

// A game's state kept as a game script would keep it: memory scanners find none of these values.
ProtectedInt score = 0;
ProtectedFloat health = 100f;
ProtectedBool alive = true;
ProtectedByteArray save = new byte[] { 1, 0, 0, 0 };

score = score + 150;
Console.WriteLine($"Score: {score}");
health = health - 35.5f;
Console.WriteLine($"Health: {health}");
alive = health > 0f;
Console.WriteLine($"Alive: {alive}");
save[1] = (byte)(int)score;
Console.WriteLine($"Save: {BitConverter.ToString(save)}");

// New keys now and then, so a scanner that found them loses them; the values stay.
score.ReEncrypt();
health.ReEncrypt();
alive.ReEncrypt();
save.ReEncrypt();
Console.WriteLine($"After ReEncrypt: score {score}, health {health}, alive {alive}, save {BitConverter.ToString(save)}");
