/*
 * Checks, through its asserts, how EngineInjector eases its channels toward ApplyTargetValue's
 * target: never past it, with the opposite channel decaying to 0 and each channel held at most 1.
 */
using UnityEngine;
using Xunit;

public class EngineInjectorTests
{
	[Fact]
	public void ChannelEasesTowardTargetAndOppositeDecays()
	{
		EngineInjector inj = new EngineInjector();
		inj.Reset(new Vector2(2f, 2f));
		inj.right = 0.3f;
		inj.left = 0.5f;

		// At most deltaTime * maxChangeSpeed = 0.2 a call.
		inj.ApplyTargetValue(0.1f, 1f, 0f);
		Assert.Equal(0.7f, inj.left, 4);
		Assert.Equal(0.1f, inj.right, 4);

		// Never past the target, and the opposite channel stops at 0.
		inj.ApplyTargetValue(0.1f, 0.75f, 0f);
		Assert.Equal(0.75f, inj.left, 4);
		Assert.Equal(0f, inj.right, 4);
	}

	[Fact]
	public void ChannelIsClampedToOneAndDecaysWithoutInput()
	{
		EngineInjector inj = new EngineInjector();
		inj.Reset(new Vector2(1f, 10f));

		// A target of 5 over 1 s at speed 10 would go past 1, so down is clamped to 1.
		inj.ApplyTargetValue(1f, 0f, 5f);
		Assert.Equal(1f, inj.down, 4);

		// With no input, 0.05 s at Reset's vertical speed of 10 takes down from 1 to 0.5.
		inj.ApplyTargetValue(0.05f, 0f, 0f);
		Assert.Equal(0.5f, inj.down, 4);
		Assert.Equal(0f, inj.up, 4);
	}
}
