// Stands in for the small vendored Perlin class (not in this tree): 3-D gradient noise, used by
// LightningEffect.cs to jitter its bolt. Noise(x, y, z) is smooth and lies in about [-1, 1].
using System;

/// <summary>
/// Shuffles 0 to 255 with a seeded System.Random (seed 0 by default), stores the result twice over
/// in a 512-entry table, and gives gradient noise from it, so equal seeds give equal noise.
/// </summary>
public class Perlin
{
    private readonly int[] _Perm = new int[512];

    public Perlin() : this(0)
    {
    }

    public Perlin(int seed)
    {
        int[] p = new int[256];
        for (int i = 0; i < 256; i++)
        {
            p[i] = i;
        }
        Random random = new Random(seed);
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int t = p[i]; p[i] = p[j]; p[j] = t;
        }
        for (int i = 0; i < 512; i++)
        {
            _Perm[i] = p[i & 255];
        }
    }

    public float Noise(float x, float y, float z)
    {
        int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255, zi = (int)Math.Floor(z) & 255;
        x -= (float)Math.Floor(x); y -= (float)Math.Floor(y); z -= (float)Math.Floor(z);
        float u = Fade(x), v = Fade(y), w = Fade(z);
        int a = _Perm[xi] + yi, aa = _Perm[a] + zi, ab = _Perm[a + 1] + zi;
        int b = _Perm[xi + 1] + yi, ba = _Perm[b] + zi, bb = _Perm[b + 1] + zi;
        return Lerp(w,
            Lerp(v, Lerp(u, Grad(_Perm[aa], x, y, z), Grad(_Perm[ba], x - 1, y, z)),
                    Lerp(u, Grad(_Perm[ab], x, y - 1, z), Grad(_Perm[bb], x - 1, y - 1, z))),
            Lerp(v, Lerp(u, Grad(_Perm[aa + 1], x, y, z - 1), Grad(_Perm[ba + 1], x - 1, y, z - 1)),
                    Lerp(u, Grad(_Perm[ab + 1], x, y - 1, z - 1), Grad(_Perm[bb + 1], x - 1, y - 1, z - 1))));
    }

    private static float Fade(float t)
    {
        return t * t * t * (t * (t * 6 - 15) + 10);
    }

    private static float Lerp(float t, float a, float b)
    {
        return a + t * (b - a);
    }

    private static float Grad(int hash, float x, float y, float z)
    {
        int h = hash & 15;
        float u = h < 8 ? x : y;
        float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
        return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
    }
}
