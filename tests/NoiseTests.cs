/*
 * Tests the noise generators and tools on their own, without loading the scene. It checks that a
 * seed gives repeatable values within bounds, that Voronoi is flat per cell or grows with
 * distance, and that Checker alternates. It also checks that Add sums, that planar maps sample
 * their corners, and that Gradient blends and clamps.
 */
using LibNoise.Unity;
using LibNoise.Unity.Generator;
using LibNoise.Unity.Operator;
using UnityEngine;
using Xunit;

public class NoiseTests
{
    [Fact]
    public void GeneratorsRepeatForASeedAndStayInTheirRange()
    {
        // Thirteen samples from -3.7 to 3.62 in steps of 0.61, with z set to x / 2, so each sample
        // is a different 3D point.
        for (double x = -3.7; x < 4; x += 0.61)
        {
            double perlin = new Perlin(1.0, 2.0, 0.5, 6, 7, QualityMode.High).GetValue(x, 0.3, x / 2);
            Assert.Equal(perlin, new Perlin(1.0, 2.0, 0.5, 6, 7, QualityMode.High).GetValue(x, 0.3, x / 2));
            // Only the seed, the fifth argument, changes here: 7 repeats exactly and 8 gives a
            // different value.
            Assert.NotEqual(perlin, new Perlin(1.0, 2.0, 0.5, 6, 8, QualityMode.High).GetValue(x, 0.3, x / 2));
            Assert.InRange(perlin, -2, 2);
            double ridged = new RidgedMultifractal(1.0, 2.0, 6, 7, QualityMode.Medium).GetValue(x, 0.3, x / 2);
            Assert.Equal(ridged, new RidgedMultifractal(1.0, 2.0, 6, 7, QualityMode.Medium).GetValue(x, 0.3, x / 2));
            Assert.NotEqual(ridged, new RidgedMultifractal(1.0, 2.0, 6, 8, QualityMode.Medium).GetValue(x, 0.3, x / 2));
            // Ridged output is held to the asymmetric range -1 to 1.5.
            Assert.InRange(ridged, -1, 1.5);
            double billow = new Billow().GetValue(x, 0.3, x / 2);
            Assert.NotEqual(new Perlin().GetValue(x, 0.3, x / 2), billow);
            Assert.InRange(billow, -2, 2);
        }
    }

    [Fact]
    public void VoronoiIsFlatAcrossACellAndItsDistanceGrowsAwayFromTheSeedPoint()
    {
        Voronoi cells = new Voronoi();
        // Default Voronoi gives one value per cell, so two points 0.01 and 0.02 apart share it.
        Assert.Equal(cells.GetValue(0.5, 0.5, 0.5), cells.GetValue(0.51, 0.52, 0.5));
        Voronoi distance = new Voronoi(1.0, 0.0, 3, true);
        Vector3 seed = Vector3.zero;
        // Searches about 31 cubed samples over [-1, 2] in 0.1 steps for the lowest value. The seed
        // starts at the origin, so the origin is the first candidate.
        for (float x = -1; x <= 2; x += 0.1f)
        {
            for (float y = -1; y <= 2; y += 0.1f)
            {
                for (float z = -1; z <= 2; z += 0.1f)
                {
                    if (distance.GetValue(x, y, z) < distance.GetValue(seed))
                    {
                        seed = new Vector3(x, y, z);
                    }
                }
            }
        }
        // At the lowest sample the value is expected below -0.8 and to rise steadily along +x.
        Assert.True(distance.GetValue(seed) < -0.8);
        Assert.True(distance.GetValue(seed + new Vector3(0.1f, 0, 0)) < distance.GetValue(seed + new Vector3(0.2f, 0, 0)));
        Assert.True(distance.GetValue(seed + new Vector3(0.2f, 0, 0)) < distance.GetValue(seed + new Vector3(0.3f, 0, 0)));
    }

    [Fact]
    public void CheckerAlternatesBetweenNeighbouringUnitCubes()
    {
        Checker checker = new Checker();
        // Unit cubes alternate between 1 and -1. A step in x, or down in y, flips the value, and a
        // step in both x and z flips it twice, back to 1.
        Assert.Equal(1, checker.GetValue(0.5, 0.5, 0.5));
        Assert.Equal(-1, checker.GetValue(1.5, 0.5, 0.5));
        Assert.Equal(-1, checker.GetValue(0.5, -0.5, 0.5));
        Assert.Equal(1, checker.GetValue(1.5, 0.5, 1.5));
    }

    [Fact]
    public void AddSumsItsSources()
    {
        Perlin perlin = new Perlin();
        RidgedMultifractal ridged = new RidgedMultifractal();
        Assert.Equal(perlin.GetValue(0.3, 0, 1.7) + ridged.GetValue(0.3, 0, 1.7), new Add(perlin, ridged).GetValue(0.3, 0, 1.7));
    }

    [Fact]
    public void PlanarMapsSampleTheirCornersAndColourThroughTheGradient()
    {
        Perlin perlin = new Perlin();
        // On the 8 by 4 map, x runs from 1.3 to 2.1 and z from 0.4 to 1.9 at y 0, so pixel (0, 0)
        // samples one corner and (7, 3) the opposite one.
        Noise2D map = new Noise2D(8, 4, perlin);
        map.GeneratePlanar(1.3, 2.1, 0.4, 1.9);
        Texture2D texture = map.GetTexture(Gradient.Grayscale, false);
        Assert.Equal(8, texture.width);
        Assert.Equal(Gradient.Grayscale[perlin.GetValue(1.3, 0, 0.4)], texture.GetPixel(0, 0));
        Assert.Equal(Gradient.Grayscale[perlin.GetValue(2.1, 0, 1.9)], texture.GetPixel(7, 3));
        Assert.NotEqual(texture.GetPixel(0, 0), texture.GetPixel(7, 3));
    }

    [Fact]
    public void GradientsBlendBetweenTheirPointsAndHoldPastTheEnds()
    {
        Gradient gradient = new Gradient(Color.black);
        // With black at both ends and white at 0.0, 0.5 is halfway to black and -0.75 is a quarter
        // of the way from black, so the ends are -1 and 1. Past 1 the colour holds at black.
        gradient[0.0] = Color.white;
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), gradient[0.5]);
        Assert.Equal(new Color(0.25f, 0.25f, 0.25f), gradient[-0.75]);
        Assert.Equal(Color.black, gradient[3.0]);
        // Grayscale maps the middle of the range to half grey.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Gradient.Grayscale[0.0]);
    }
}
