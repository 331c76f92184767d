/*
 * Builds a wheel spinner with a camera, a 400 by 600 collider and a label prefab, and checks where
 * spins land and when OnSpinComplete fires. After the first frame the wheel holds 18 digit labels
 * as children, which Labels finds by parent, leaving out the template. Landing folds any rotation
 * into 0 to 180, so landings compare regardless of turns or direction. Rotation comes from
 * DragSpin with a velocity, from RollReel, or from mouse and touch drags fed through Input by
 * Press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WheelTests : SceneTest
{
	readonly WheelSpinner wheel;
	int spins;

	public WheelTests()
	{
		GameObject camera = new GameObject("Camera");
		camera.transform.position = new Vector3(0, 0, -100);
		camera.AddComponent<Camera>();
		camera.AddComponent<tk2dCamera>();

		GameObject number = new GameObject("Number");
		number.AddComponent<tk2dTextMesh>();
		GameObject wheelObject = new GameObject("Wheel");
		wheelObject.layer = 8;
		wheelObject.AddComponent<Collider>().size = new Vector3(400, 600, 10);
		wheel = wheelObject.AddComponent<WheelSpinner>();
		wheel.NumberPrefab = number.GetComponent<tk2dTextMesh>();
		wheel.SpinDoinker = new GameObject("SpinDoinker");
		wheel.WheelContainer = new GameObject("WheelContainer");
		wheel.OnSpinComplete = () => spins++;
		PlayerLoop.Step();
	}

	List<tk2dTextMesh> Labels
	{
		get { return PlayerLoop.Live<tk2dTextMesh>().Where(t => t.transform.parent == wheel.transform).ToList(); }
	}

	static float Landing(float rotation)
	{
		// Example: -80 gives (-80 + 180) % 180 = 100, and 280 gives (100 + 180) % 180 = 100;
		// adding 180 before the second modulo keeps negatives in range.
		return ((rotation % 180) + 180) % 180;
	}

	[Fact]
	public void AStrongSpinLandsOnTheTargetDigit()
	{
		Assert.Equal(18, Labels.Count);
		// Each digit appears twice among the 18 labels, which fits comparing landings modulo 180.
		Assert.Equal(2, Labels.Count(l => l.text == "5"));

		wheel.SetDestination(5, new List<int> { 2, 5 });
		wheel.DragSpin(450);
		// A strong spin leaves drag mode at once.
		Assert.False(wheel.DragModeEnabled);
		PlayerLoop.Run(5.1f);

		Assert.Equal(1, spins);
		// Digit 5 is expected at a landing of -80 degrees, modulo 180.
		Assert.Equal(Landing(-80), Landing(wheel.CurRotation), 2);
		foreach (tk2dTextMesh label in Labels)
			Assert.Equal(label.text == "2" || label.text == "5" ? 0.4627451f : 0.9058824f, label.color.r, 4);
	}

	[Theory]
	[InlineData(450)]
	[InlineData(-450)]
	[InlineData(301)]
	[InlineData(-301)]
	[InlineData(2000)]
	public void EitherDirectionLandsOnTheSameDigit(float velocity)
	{
		wheel.RollReel(0.3f);
		wheel.SetDestination(5, new List<int> { 5 });
		wheel.DragSpin(velocity);
		// Run time grows with speed up to 450: 450 and 2000 both run 5.1 s, 301 about 3.44 s; 301
		// either way still reaches the target, unlike 300 in the weak-spin test.
		PlayerLoop.Run(Math.Min(Math.Abs(velocity), 450) / 90 + 0.1f);
		Assert.Equal(1, spins);
		Assert.Equal(Landing(-80), Landing(wheel.CurRotation), 2);
	}

	[Fact]
	public void AWeakSpinSpringsBackToTheLastLanding()
	{
		wheel.SetDestination(3, new List<int> { 3 });
		wheel.DragSpin(450);
		PlayerLoop.Run(5.1f);
		float landing = wheel.CurRotation;

		wheel.RollReel(0.2f);
		// At 300 the spin is too weak: drag mode stays on and the wheel springs back to the
		// previous landing with no new completion.
		wheel.DragSpin(300);
		Assert.True(wheel.DragModeEnabled);
		PlayerLoop.Run(3.1f);
		Assert.Equal(landing, wheel.CurRotation, 2);
		Assert.Equal(1, spins);
	}

	static void Press(bool byTouch, TouchPhase phase, float y)
	{
		if (byTouch)
			Input.touches = new[] { new Touch { phase = phase, position = new Vector2(512, y) } };
		else
		{
			Input.mousePosition = new Vector3(512, y, 0);
			// The mouse button is held for every phase but Ended, matching the touch phases.
			Input.SetMouseButton(0, phase != TouchPhase.Ended);
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ADragByMouseOrTouchRollsTheWheelAndTheReleaseSpinsIt(bool byTouch)
	{
		wheel.SetDestination(5, new List<int> { 5 });
		wheel.DragModeEnabled = true;
		Press(byTouch, TouchPhase.Began, 384);
		PlayerLoop.Step();
		for (int i = 1; i <= 4; i++)
		{
			Press(byTouch, TouchPhase.Moved, 384 + 50 * i);
			PlayerLoop.Step();
		}
		// Four moves of 50 pixels over the 600-high collider turn it by 200 / 600 * 180 = 60
		// degrees.
		Assert.Equal(4 * 50 / 600f * 180, wheel.CurRotation, 2);

		Press(byTouch, TouchPhase.Ended, 584);
		PlayerLoop.Step();
		// The release spins the wheel from the drag and leaves drag mode.
		Assert.False(wheel.DragModeEnabled);
		PlayerLoop.Run(5.1f);
		Assert.Equal(1, spins);
		Assert.Equal(Landing(-80), Landing(wheel.CurRotation), 2);
	}

	[Fact]
	public void ADragOffTheWheelDoesNothing()
	{
		wheel.DragModeEnabled = true;
		// x 900 misses the wheel where x 512 hits it, so neither the rotation nor drag mode
		// changes.
		Input.mousePosition = new Vector3(900, 384, 0);
		Input.SetMouseButton(0, true);
		PlayerLoop.Step();
		Input.SetMouseButton(0, false);
		PlayerLoop.Step();
		Assert.True(wheel.DragModeEnabled);
		Assert.Equal(0, wheel.CurRotation);
	}
}

/// <summary>
/// Checks a wheel bonus step built from a sliced sprite with bracket, value-text and skull
/// children.
/// </summary>
public class WheelBonusStepTests : SceneTest
{
	readonly WheelBonusStep step;

	public WheelBonusStepTests()
	{
		GameObject stepObject = new GameObject("Step");
		stepObject.AddComponent<tk2dSlicedSprite>().SetSprite("bonus_pyramid");
		step = stepObject.AddComponent<WheelBonusStep>();
		step.LeftBracket = Child<tk2dSprite>(stepObject, "LeftBracket");
		step.RightBracket = Child<tk2dSprite>(stepObject, "RightBracket");
		step.Value = Child<tk2dTextMesh>(stepObject, "Value");
		step.Skull = Child<tk2dSprite>(stepObject, "Skull").gameObject;
		PlayerLoop.Step();
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child.AddComponent<T>();
	}

	[Fact]
	public void AStepShowsItsValueFlashesAndEmpties()
	{
		step.Reset();
		step.Init(1250);
		// Init formats with thousands separators: 1250 shows as 1,250, while 2.5 keeps its
		// decimal.
		Assert.Equal("1,250", step.Value.text);
		Assert.True(step.Available);

		step.FlashStep(0, false);
		Assert.True(step.LeftBracket.gameObject.activeSelf);
		PlayerLoop.Run(0.4f);
		// A non-final flash fades both brackets to alpha 0 within 0.4 s.
		Assert.Equal(0, step.LeftBracket.color.a, 3);
		Assert.Equal(0, step.RightBracket.color.a, 3);

		step.SetEmpty();
		Assert.True(step.Skull.activeSelf);
		Assert.False(step.Value.gameObject.activeSelf);
	}

	[Fact]
	public void AFinalFlashStaysLitAndAFlownValueComesBackOnReset()
	{
		step.Reset();
		step.Init(2.5);
		Assert.Equal("2.5", step.Value.text);
		step.FlashStep(0, true);
		PlayerLoop.Run(0.4f);
		// A final flash leaves the brackets at full alpha.
		Assert.Equal(1, step.LeftBracket.color.a, 3);

		step.FlyValueTo(new Vector3(10, 20, 0));
		PlayerLoop.Run(1.05f);
		Assert.False(step.Value.gameObject.activeSelf);
		// Flying the value hides it and swaps the step's sprite to its "_empty" variant.
		Assert.Equal("bonus_pyramid_empty", step.GetComponent<tk2dSlicedSprite>().CurrentSprite.name);

		step.Reset();
		Assert.True(step.Value.gameObject.activeSelf);
		// Reset brings the value back at local y 0 and restores the original sprite.
		Assert.Equal(0, step.Value.transform.localPosition.y, 3);
		Assert.Equal("bonus_pyramid", step.GetComponent<tk2dSlicedSprite>().CurrentSprite.name);
	}
}
