using System;
using UnityEngine;
using VacuumShaders.TextureExtensions;

// A 4x4 texture whose red rises to the right and green upwards, resized in place to 2x2,
// then into a new 1x1 RGBAFloat texture.
Texture2D texture = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = "gradient" };
Color[] pixels = new Color[16];
for (int i = 0; i < pixels.Length; i++)
{
	pixels[i] = new Color(i % 4 * 0.25f, i / 4 * 0.25f, 0, 1);
}
texture.SetPixels(pixels);

texture.ResizePro(2, 2);
Print(texture);
texture.ResizePro(1, 1, out Texture2D small, TextureFormat.RGBAFloat);
Print(small);

static void Print(Texture2D texture)
{
	Console.WriteLine(texture.name + ": " + texture.width + "x" + texture.height + " " + texture.format);
	foreach (Color color in texture.GetPixels())
	{
		Console.WriteLine("  " + color);
	}
}
