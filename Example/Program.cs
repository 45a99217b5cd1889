/*
 * Builds transform inputs for the AnyPortrait matrix accumulator and version helper, runs them
 * through parallel, layered and lerp blends, then asks for new modifier IDs, printing each result
 * to the console.
 */
using System;
using System.Collections.Generic;
using AnyPortrait;
using UnityEngine;

// Runs the AnyPortrait library's two classes on input made here and prints the results.
public static class Program
{
	private static apMatrix Matrix(Vector2 pos, float angleDeg, Vector2 scale)
	{
		// A new apMatrix is made per call, so each call site gets its own instance.
		return new apMatrix { _pos = pos, _angleDeg = angleDeg, _scale = scale };
	}

	private static void Print(string label, apMatrixCal cal)
	{
		Console.WriteLine(label + ": pos " + cal._pos + ", angle " + cal._angleDeg + ", scale " + cal._calculatedScale);
	}

	public static void Main()
	{
		//1. 가중치 병렬 연산
		apMatrixCal parallel = new apMatrixCal();
		parallel.SetZero();
		// The two weights here sum to 1, 0.25 plus 0.75.
		parallel.AddMatrixParallel(Matrix(new Vector2(10, 0), 90, new Vector2(2, 2)), 0.25f);
		// The x scale of -4 gives the second input a negative scale.
		parallel.AddMatrixParallel(Matrix(new Vector2(0, 20), 0, new Vector2(-4, 4)), 0.75f);
		parallel.CalculateScale_FromAdd();
		Print("Parallel", parallel);

		//레이어 연산 : 아래 레이어 위에 parallel을 절반 가중치로 얹는다.
		apMatrixCal layered = new apMatrixCal();
		layered.SetIdentity();
		apMatrixCal baseLayer = new apMatrixCal();
		baseLayer.SetIdentity();
		baseLayer.AddMatrixParallel(Matrix(new Vector2(4, 4), 0, new Vector2(1, 1)), 1.0f);
		baseLayer.CalculateScale_FromAdd();
		layered.AddMatrixLayered(baseLayer, 1.0f);
		layered.AddMatrixLayered(parallel, 0.5f);
		layered.CalculateScale_FromAdd();
		Print("Layered", layered);

		//보간 연산
		apMatrixCal lerp = new apMatrixCal();
		lerp.SetZero();
		lerp.SetTRSForLerp(baseLayer);
		lerp.LerpMatrixLayered(parallel, 0.5f);
		lerp.CalculateScale_FromLerp();
		Print("Lerp", lerp);

		// Resets an accumulator and computes scale with nothing added, once after each kind of
		// reset.
		apMatrixCal empty = new apMatrixCal();
		empty.SetZero();
		empty.CalculateScale_FromAdd();
		Print("Nothing added after SetZero", empty);
		empty.SetIdentity();
		empty.CalculateScale_FromAdd();
		Print("Nothing added after SetIdentity", empty);

		//2. 버전과 모디파이어 키
		apVersion version = apVersion.I;
		Console.WriteLine("Version: " + version.APP_VERSION_NUMBER_ONLY + " (" + version.APP_VERSION_SHORT + ", " + version.APP_VERSION_INT + ")");

		// Collects every ID handed out inside the callback.
		HashSet<int> usedIDs = new HashSet<int>();
		version.RequestAddableModifierTypes((modifierTypes, validationKeys, names) =>
		{
			for (int i = 0; i < modifierTypes.Length; i++)
			{
				// The predicate checks the collected IDs, and the new ID is added right after, so
				// each later request sees the earlier ones as taken.
				int newID = version.GetNextModifierID(modifierTypes[i], validationKeys[i], id => usedIDs.Contains(id));
				usedIDs.Add(newID);
				Console.WriteLine("Modifier " + names[i] + " (type " + modifierTypes[i] + "): addable " + version.IsAddableModifier(modifierTypes[i], validationKeys[i]) + ", new ID " + newID);
			}
		});

		// Passes 0 as the validation key with a predicate that reports every ID as free.
		Console.WriteLine("Wrong key, new ID: " + version.GetNextModifierID((int)apModifier.MODIFIER_TYPE.Rigging, 0, id => false));
		Console.WriteLine("Make AnimClip ID with 5 clips: " + version.IsMakeIDValid(apIDManager.TARGET.AnimClip, 5));
	}
}
