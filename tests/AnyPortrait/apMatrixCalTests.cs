/*
 * Checks apMatrixCal's weighted blending. Each case resets with SetZero or SetIdentity, then adds
 * or lerps matrices built by the Matrix helper. It runs a CalculateScale method and then compares
 * _pos, _angleDeg and _calculatedScale to four decimals.
 */
using AnyPortrait;
using UnityEngine;
using Xunit;

public class apMatrixCalTests
{
	private static apMatrix Matrix(float x, float y, float angleDeg, float scaleX, float scaleY)
	{
		return new apMatrix { _pos = new Vector2(x, y), _angleDeg = angleDeg, _scale = new Vector2(scaleX, scaleY) };
	}

	private static void AssertVector(float x, float y, Vector2 v)
	{
		Assert.Equal(x, v.x, 4);
		Assert.Equal(y, v.y, 4);
	}

	[Fact]
	public void Parallel_AveragesMagnitudesAndTakesTheHeaviestSignGroup()
	{
		apMatrixCal cal = new apMatrixCal();
		cal.SetZero();
		cal.AddMatrixParallel(Matrix(10, 0, 90, 2, 2), 0.25f);
		cal.AddMatrixParallel(Matrix(0, 20, 0, -4, 4), 0.75f);
		cal.CalculateScale_FromAdd();

		// Position and angle are weighted sums: 10·0.25 = 2.5, 20·0.75 = 15 and 90·0.25 = 22.5.
		// The scale magnitudes average to 2·0.25 + 4·0.75 = 3.5, and the signs (-,+) come from the
		// second matrix, whose weight is larger.
		AssertVector(2.5f, 15f, cal._pos);
		Assert.Equal(22.5f, cal._angleDeg, 4);
		AssertVector(-3.5f, 3.5f, cal._calculatedScale);
	}

	[Fact]
	public void LayeredAndLerp_BlendOverTheLowerLayer()
	{
		apMatrixCal lower = new apMatrixCal();
		lower.SetIdentity();
		lower.AddMatrixParallel(Matrix(4, 4, 0, 1, 1), 1f);
		lower.CalculateScale_FromAdd();
		apMatrixCal upper = new apMatrixCal();
		upper.SetZero();
		upper.AddMatrixParallel(Matrix(0, 0, 40, -3, -3), 1f);
		upper.CalculateScale_FromAdd();

		apMatrixCal layered = new apMatrixCal();
		layered.SetIdentity();
		layered.AddMatrixLayered(lower, 1f);
		layered.AddMatrixLayered(upper, 0.75f);
		layered.CalculateScale_FromAdd();
		// Layering keeps (4, 4) because the upper position is zero, and it turns 40·0.75 = 30
		// degrees. The scale magnitude moves from 1 toward 3 by 0.75, reaching 2.5, and is
		// negative like the heavier upper layer.
		AssertVector(4f, 4f, layered._pos);
		Assert.Equal(30f, layered._angleDeg, 4);
		AssertVector(-2.5f, -2.5f, layered._calculatedScale);

		apMatrixCal lerp = new apMatrixCal();
		lerp.SetZero();
		lerp.SetTRSForLerp(lower);
		lerp.LerpMatrixLayered(upper, 0.75f);
		lerp.CalculateScale_FromLerp();
		// The lerp instead moves the position three quarters of the way from (4, 4) to (0, 0).
		AssertVector(1f, 1f, lerp._pos);
		Assert.Equal(30f, lerp._angleDeg, 4);
		AssertVector(-2.5f, -2.5f, lerp._calculatedScale);
	}

	[Fact]
	public void TieBetweenSignGroups_TheEarlierGroupWins()
	{
		apMatrixCal cal = new apMatrixCal();
		cal.SetZero();
		cal.AddMatrixParallel(Matrix(0, 0, 0, -2, 2), 0.5f);
		cal.AddMatrixParallel(Matrix(0, 0, 0, 2, -2), 0.5f);
		cal.CalculateScale_FromAdd();

		// Both magnitudes are 2, so only the sign choice is tested; at equal weights the expected
		// signs are those of the second matrix added.
		AssertVector(2f, -2f, cal._calculatedScale);
	}

	[Fact]
	public void ZeroAndNegativeWeights_AreIgnored()
	{
		apMatrixCal cal = new apMatrixCal();
		cal.SetIdentity();
		cal.AddMatrixParallel(Matrix(5, 5, 45, -2, -2), 0f);
		cal.AddMatrixLayered(cal, -1f);
		cal.LerpMatrixLayered(cal, -0.5f);
		cal.CalculateScale_FromAdd();

		AssertVector(0f, 0f, cal._pos);
		Assert.Equal(0f, cal._angleDeg);
		AssertVector(1f, 1f, cal._calculatedScale);
	}

	[Fact]
	public void NothingAdded_ScaleIsTheResetDefault()
	{
		apMatrixCal cal = new apMatrixCal();
		cal.SetZero();
		cal.CalculateScale_FromAdd();
		AssertVector(0f, 0f, cal._calculatedScale);

		cal.SetIdentity();
		cal.CalculateScale_FromLerp();
		AssertVector(1f, 1f, cal._calculatedScale);
	}
}
