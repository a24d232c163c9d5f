/*
 * Checks the ResizePro extension and TextureResizePro.Blit against the in-memory Unity stub, where
 * Blit is a CPU bilinear sampler. Most tests build a fresh 4x4 gradient, resize it, and compare
 * its pixels with the 2x2 block averages. Others run a bad input through Logged and look for the
 * message the library logged. The static constructor sends Console.Error into one shared writer,
 * so those messages can be read back. The remaining tests pin the out overload's fallback format,
 * the clamping of a zero size to 1x1, and the restoring of RenderTexture.active.
 */
using System;
using System.IO;
using UnityEngine;
using VacuumShaders.TextureExtensions;
using Xunit;

public class TextureResizeProTests
{
	static readonly StringWriter log = new StringWriter();

	// The averages of the 2x2 blocks of Gradient().
	static readonly Color[] blocks = { new(0.125f, 0.125f, 0, 1), new(0.625f, 0.125f, 0, 1), new(0.125f, 0.625f, 0, 1), new(0.625f, 0.625f, 0, 1) };

	static TextureResizeProTests() => Console.SetError(log);

	static Texture2D Gradient(TextureFormat format = TextureFormat.RGBA32)
	{
		Texture2D texture = new Texture2D(4, 4, format, false) { name = "gradient" };
		Color[] pixels = new Color[16];
		for (int i = 0; i < 16; i++)
		{
			// Pixel i sits at column i % 4 and row i / 4, so red steps 0, 0.25, 0.5, 0.75 across
			// and green the same upwards; halving 4 to 2 samples u = (0 + 0.5) * 2 - 0.5 = 0.5,
			// halfway between columns 0 and 1, which gives red 0.125 as in blocks.
			pixels[i] = new Color(i % 4 * 0.25f, i / 4 * 0.25f, 0, 1);
		}
		texture.SetPixels(pixels);
		return texture;
	}

	static string Logged(Action action)
	{
		// The writer is shared by every test, so it is emptied first and only this action's output
		// is returned.
		log.GetStringBuilder().Clear();
		action();
		return log.ToString();
	}

	[Fact]
	public void ResizesInPlace()
	{
		Texture2D texture = Gradient();
		texture.ResizePro(2, 2);
		Assert.Equal((2, 2, TextureFormat.RGBA32), (texture.width, texture.height, texture.format));
		Assert.Equal(blocks, texture.GetPixels());
	}

	[Fact]
	public void ResizesIntoNewTexture()
	{
		Texture2D texture = Gradient();
		texture.ResizePro(2, 2, out Texture2D dst, TextureFormat.RGBAFloat);
		Assert.Equal(4, texture.width);
		Assert.Equal((2, 2, TextureFormat.RGBAFloat, "gradient"), (dst.width, dst.height, dst.format, dst.name));
		Assert.Equal(blocks, dst.GetPixels());
	}

	[Fact]
	public void BlitsThroughCopyMaterialAndCallersMaterial()
	{
		Action<RenderTexture>[] blits = { rt => TextureResizePro.Blit(Gradient(), rt), rt => TextureResizePro.Blit(Gradient(), rt, new Material(null), 0) };
		foreach (Action<RenderTexture> blit in blits)
		{
			RenderTexture rt = RenderTexture.GetTemporary(2, 2, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
			Assert.DoesNotContain("Missing shader", Logged(() => blit(rt)));
			// ReadPixels copies from RenderTexture.active, so it has to point at rt before the
			// read.
			RenderTexture.active = rt;
			Texture2D read = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			read.ReadPixels(new Rect(0, 0, 2, 2), 0, 0);
			Assert.Equal(blocks, read.GetPixels());
		}
	}

	[Fact]
	public void InPlacePreChecksLogAndLeaveTexture()
	{
		Assert.Contains("Texture is null", Logged(() => ((Texture2D)null).ResizePro(2, 2)));
		Texture2D dxt = Gradient(TextureFormat.DXT1);
		Assert.Contains("compressed texture format (DXT1)", Logged(() => dxt.ResizePro(2, 2)));
		Texture2D locked = Gradient();
		locked.Apply(false, true);
		Assert.Contains("not Read/Write enabled", Logged(() => locked.ResizePro(2, 2)));
		Assert.Equal((4, 4), (dxt.width, locked.width));
		Texture2D texture = Gradient();
		texture.ResizePro(0, 0);
		Assert.Equal((1, 1), (texture.width, texture.height));
	}

	[Fact]
	public void NewTextureFallsBackToARGB32()
	{
		Texture2D dst = null;
		Assert.Contains("Unsupported texture format (DXT1).", Logged(() => Gradient().ResizePro(2, 2, out dst, TextureFormat.DXT1)));
		Assert.Equal(TextureFormat.ARGB32, dst.format);
		Assert.Contains("needs to be RGBA32", Logged(() => Gradient().ResizePro(2, 2, out dst, TextureFormat.Alpha8)));
		Assert.Equal(TextureFormat.ARGB32, dst.format);
		Assert.Contains("Texture is null", Logged(() => ((Texture2D)null).ResizePro(2, 2, out dst)));
		Assert.Null(dst);
	}

	[Fact]
	public void RestoresActiveRenderTexture()
	{
		RenderTexture rt = RenderTexture.GetTemporary(1, 1, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		RenderTexture.active = rt;
		Gradient().ResizePro(2, 2);
		Gradient().ResizePro(2, 2, out Texture2D dst);
		Assert.Same(rt, RenderTexture.active);
	}
}
