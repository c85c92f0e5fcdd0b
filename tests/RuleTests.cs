/*
 * Checks the edge rules behind the JobTests scenarios, using their game(), pool() and tapAhead()
 * helpers through the static import. The rules covered are a second return to a pool, the car
 * limit and a car's return at the end of its path, tutorial gating of the timer and of taps, the
 * stack of UI panels, and the timing of the tutorial texts.
 */
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>
/// The rules and error paths that the jobs rest on.
/// </summary>
public class RuleTests {
	[Fact]
	public void poolIgnoresASecondReturnDrawnAllReturnsEveryCopyAddToPoolWorks () {
		game();
		Pool markers = pool("tapMarker");
		GameObject first = PoolManager.Fetch(Program.player.touchFx, Vector3.zero, Quaternion.identity);
		PoolManager.Fetch(Program.player.touchFx, Vector3.zero, Quaternion.identity);
		PoolManager.Drawn(first.GetComponent<PoolObject>());
		// The second return of the same copy is ignored, so the count only drops from 2 to 1.
		PoolManager.Drawn(first.GetComponent<PoolObject>());
		Assert.Equal(1, markers.count);
		PoolManager.DrawnAll();
		Assert.Equal(0, markers.count);
		Assert.All(markers.cached, p => Assert.False(p.gameObject.activeSelf));
		GameObject extra = new GameObject("extra");
		extra.SetActive(false);
		PoolObject prefab = extra.AddComponent<PoolObject>();
		// AddToPool sets up a pool of one copy for a new prefab, so a second fetch gives null.
		PoolManager.AddToPool(prefab, 1);
		Assert.True(PoolManager.Fetch(prefab, Vector3.zero, Quaternion.identity).activeSelf);
		Assert.Null(PoolManager.Fetch(prefab, Vector3.zero, Quaternion.identity));
	}

	[Fact]
	public void carMakerStopsAtMaxCountAndCarsReturnAtTheLastNode () {
		game();
		CarMaker maker = Object.FindObjectOfType<CarMaker>();
		maker.maxCount = 1;
		Engine.Run(4.1f);
		Pool cars = pool("car");
		// With maxCount 1, only one car is out after 4.1 seconds.
		Assert.Equal(1, cars.count);
		GameObject car = cars.used[0].gameObject;
		Engine.Run(4);
		// Four seconds later the car has reached its last node and been returned to the pool.
		Assert.False(car.activeSelf);
		Engine.Run(10);
		Assert.Equal(0, cars.count);
		// Two units a step on a 9-unit leg never lands within 0.1 of a node.
		maker.maxCount = 2;
		cars.cached.ForEach(c => c.GetComponent<CarController>().speed = 2);
		// Calling makeCar directly spawns a car without waiting for the maker's timer.
		maker.makeCar();
		Assert.Equal(1, cars.count);
		Engine.Run(1);
		Assert.Equal(0, cars.count);
	}

	[Fact]
	public void tutorialHoldsTimerAndTapsUntilClosedAndTheLastLevelStays () {
		game();
		Engine.Run(1);
		tapAhead();
		// While the tutorial is open, a tap neither starts the timer nor drops a marker.
		Assert.Equal(1, Program.player.timeoutImage.fillAmount);
		Assert.Equal(0, pool("tapMarker").count);
		Program.levels.closeTutorial(Program.ui.tutorialUI);
		tapAhead();
		Assert.Equal(1, pool("tapMarker").count);
		Assert.True(Program.player.timeoutImage.fillAmount < 1);
		Program.levels.nextLevel();
		// Level 1 is the last, so a further nextLevel leaves the index at 1.
		Program.levels.nextLevel();
		Assert.Equal(1, LevelManager.levelIndex);
	}

	[Fact]
	public void eachUiStateReplacesTheTopPanelPopUiHidesAndUnknownStatesThrow () {
		game();
		UIManager ui = Program.ui;
		// Each state shows its panel and leaves it alone on the stack, replacing the one before.
		foreach((string stat, GameObject panel) in new[]{("main", ui.mainUI), ("fail", ui.gameOverUI), ("dynamit", ui.dynamitUI), ("pause", ui.pauseUI)}){
			ui.changeUIStat(stat);
			Assert.True(panel.activeSelf);
			Assert.Same(panel, Assert.Single(ui.popedUI));
		}
		Assert.False(ui.mainUI.activeSelf);
		// State names are case-sensitive, so "Pause" throws.
		Assert.Throws<System.ArgumentException>(() => ui.changeUIStat("Pause"));
		// Pushing and then popping the exit panel leaves the pause panel alone on the stack.
		ui.pushUI(ui.exitUI);
		ui.popUI(ui.exitUI);
		Assert.False(ui.exitUI.activeSelf);
		Assert.Same(ui.pauseUI, Assert.Single(ui.popedUI));
	}

	[Fact]
	public void textActionRunsAfterItsDelayAndSkipMovesOn () {
		game();
		UnityEngine.UI.Text text = Program.ui.tutorialUI.GetComponent<UnityEngine.UI.Text>();
		// At 2.1 seconds the first text is complete, and 0.1 seconds later the index has moved on
		// to the second.
		Engine.Run(2.1f);
		Assert.Equal("Tap the ground to call him.", text.text);
		Engine.Run(0.1f);
		Assert.Equal(1, Program.tutorial.textIndex);
		Assert.NotEqual("Tap the ground to call him.", text.text);
		game();
		Engine.Run(0.5f);
		// Skipping halfway through the first text moves to the second text within 0.2 seconds.
		Program.tutorial.skip();
		Engine.Run(0.2f);
		Assert.Equal(1, Program.tutorial.textIndex);
		Assert.StartsWith("L", Program.ui.tutorialUI.GetComponent<UnityEngine.UI.Text>().text);
	}
}
