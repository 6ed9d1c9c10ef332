/*
 * Fills a texture by calling pColorFunc once per pixel, then uploading everything with one
 * SetPixels and Apply.
 */
using System;

using UnityEngine;


public static class TextureExtensions
{
    public static void Fill(this Texture2D pSelf, Func<int,int,Color> pColorFunc)
    {
        int width = pSelf.width;
        int height = pSelf.height;
        Color[] colors = new Color[width * height];
        for(int i = 0; i < colors.Length; i++)
        {
            // Row-major: with width 4, i = 9 gives x = 1, y = 2.
            int x = i % width;
            int y = i / width;
            colors[i] = pColorFunc.Invoke(x, y);
        }
        pSelf.SetPixels(colors);
        pSelf.Apply();
    }
}
