using UnityEngine;

/// <summary>
/// Hybrid multifractal noise over a 2D gradient noise of its own. H sets how fast the octaves'
/// weights fall off, lacunarity the step in frequency from one octave to the next, and octaves
/// how many are summed (a fraction adds part of one more).
/// </summary>
public class FractalNoise
{
	private float[] _exponents;
	private float _lacunarity;
	private float _octaves;
	private int[] _permutations = new int[512];

	public FractalNoise(float H, float lacunarity, float octaves)
	{
		_lacunarity = lacunarity;
		_octaves = octaves;
		_exponents = new float[(int)octaves + 1];
		float _frequency = 1;
		for (int i = 0; i < _exponents.Length; i++)
		{
			_exponents[i] = (float)System.Math.Pow(_frequency, -H);
			_frequency *= lacunarity;
		}

		// A fixed shuffle of 0 to 255, repeated once, so every run samples the same field.
		System.Random _shuffle = new System.Random(0);
		for (int i = 0; i < 256; i++)
		{
			_permutations[i] = i;
		}
		for (int i = 255; i > 0; i--)
		{
			int j = _shuffle.Next(i + 1);
			int _swap = _permutations[i];
			_permutations[i] = _permutations[j];
			_permutations[j] = _swap;
		}
		for (int i = 0; i < 256; i++)
		{
			_permutations[i + 256] = _permutations[i];
		}
	}

	/// <summary>
	/// Each octave's signal is weighted by the ones below it, so rough detail gathers where the
	/// lower octaves are high. Offset raises every signal before weighting.
	/// </summary>
	public float HybridMultifractal(float x, float y, float offset)
	{
		float _result = (noise(x, y) + offset) * _exponents[0];
		float _weight = _result;
		x *= _lacunarity;
		y *= _lacunarity;
		int i;
		for (i = 1; i < (int)_octaves; i++)
		{
			if (_weight > 1)
			{
				_weight = 1;
			}
			float _signal = (noise(x, y) + offset) * _exponents[i];
			_result += _weight * _signal;
			_weight *= _signal;
			x *= _lacunarity;
			y *= _lacunarity;
		}
		float _remainder = _octaves - (int)_octaves;
		if (_remainder != 0)
		{
			_result += _remainder * noise(x, y) * _exponents[i];
		}
		return _result;
	}

	// Gradient noise: 0 on the whole-number lattice, smooth in between, about -1 to 1.
	private float noise(float x, float y)
	{
		int _cellX = (int)System.Math.Floor(x);
		int _cellY = (int)System.Math.Floor(y);
		x -= _cellX;
		y -= _cellY;
		int _a = _permutations[_cellX & 255] + (_cellY & 255);
		int _b = _permutations[(_cellX + 1) & 255] + (_cellY & 255);
		float u = fade(x);
		float v = fade(y);
		return Mathf.Lerp(Mathf.Lerp(gradient(_permutations[_a], x, y), gradient(_permutations[_b], x - 1, y), u),
			Mathf.Lerp(gradient(_permutations[_a + 1], x, y - 1), gradient(_permutations[_b + 1], x - 1, y - 1), u), v);
	}

	private float fade(float t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	private float gradient(int hash, float x, float y)
	{
		return ((hash & 1) == 0 ? x : -x) + ((hash & 2) == 0 ? y : -y);
	}
}
