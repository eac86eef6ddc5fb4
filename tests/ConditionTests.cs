/*
 * Tests the puzzle condition helpers: ConditionChecker over child Condition objects,
 * ConditionToggle, Counter, the chicken's ChickenTarget mover and ElectricBird. Checker starts a
 * fresh run with n conditions parented under one object, then adds the checker and logs
 * completion, order resets and progress as whole percentages into the shared log. Each test then
 * compares that log with the expected entries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConditionTests
{
    List<string> log = new List<string>();
    ConditionChecker checker;

    static Condition NewCondition(Transform parent = null)
    {
        var condition = new GameObject("Condition", typeof(Condition)).GetComponent<Condition>();
        condition.transform.SetParent(parent);
        return condition;
    }

    // A checker over n child conditions, logging its events.
    Condition[] Checker(int n, bool ordered)
    {
        TestHost.NewRun();
        var go = new GameObject("Puzzle");
        // The conditions are made children first, so they already exist under the object when the
        // checker component is added.
        var conditions = Enumerable.Range(0, n).Select(i => NewCondition(go.transform)).ToArray();
        checker = go.AddComponent<ConditionChecker>();
        checker.orderDependent = ordered;
        checker.onComplete.AddListener(() => log.Add("complete"));
        checker.onOrderReset.AddListener(() => log.Add("reset"));
        // Progress p is logged rounded to a whole percentage, e.g. 1/3 gives "33%" and 2/3 gives
        // "67%".
        checker.onOrderProgress.AddListener(p => log.Add(Mathf.RoundToInt(p * 100) + "%"));
        return conditions;
    }

    [Fact]
    public void J5_ToggledConditionsCompleteTheChecker()
    {
        var conditions = Checker(2, false);
        var toggles = conditions.Select(c => c.gameObject.AddComponent<ConditionToggle>()).ToArray();
        for (int i = 0; i < 2; i++) toggles[i].condition = conditions[i];

        // Toggling twice undoes the first completion, so after the second condition is toggled
        // only one is complete and nothing is logged.
        toggles[0].Toggle();
        toggles[0].Toggle();
        toggles[1].Toggle();
        Assert.Empty(log);
        toggles[0].Toggle();
        Assert.Equal(new[] { "complete" }, log);
        Assert.True(conditions.All(c => c.completed));
    }

    [Fact]
    public void Checker_OrderedReportsProgress_OutOfOrderResetsAll_InactiveIgnores()
    {
        var c = Checker(3, true);
        // Completing c[0] reports 33%; jumping to c[2] breaks the order, so a reset is logged and
        // both conditions are uncompleted.
        c[0].Complete();
        c[2].Complete();
        Assert.Equal(new[] { "33%", "reset" }, log);
        Assert.False(c[0].completed || c[2].completed);

        log.Clear();
        foreach (var condition in c) condition.Complete();
        // In order, the third completion logs "complete" in place of a 100% progress entry.
        Assert.Equal(new[] { "33%", "67%", "complete" }, log);

        log.Clear();
        checker.UncompleteAllConditions();
        // While the checker's object is inactive, completions are not reported.
        checker.gameObject.SetActive(false);
        foreach (var condition in c) condition.Complete();
        Assert.Empty(log);
    }

    [Fact]
    public void Checker_OrderedCheckAfterRemovalStaysInTheList_ClearingDestroyedConditionsEnds()
    {
        var c = Checker(3, true);
        c[0].Complete();
        // After c[2] and c[1] are removed, completing c[0] again finishes the puzzle.
        checker.RemoveCondition(c[2]);
        checker.RemoveCondition(c[1]);
        c[0].Complete();
        Assert.Equal(new[] { "33%", "complete" }, log);

        Object.Destroy(c[0].gameObject);
        Engine.Step();
        // ClearConditions runs on another thread with a one-second limit, so a call that never
        // returns after the destroyed condition fails the test instead of hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(checker.ClearConditions).Wait(1000));
    }

    [Fact]
    public void J6_CounterFiresOnceAtItsLimitUntilReset()
    {
        TestHost.NewRun();
        var counter = new GameObject("Counter", typeof(Counter)).GetComponent<Counter>();
        int fired = 0;
        counter.onComplete.AddListener(() => fired++);

        // Five calls leave the counter short of firing and the sixth fires it. Neither the seventh
        // call nor SetCounter(5) fires it again; after Reset, SetCounter(3) fires it.
        counter.Increment();
        counter.Decrement();
        counter.Decrement();
        counter.Increment();
        counter.Increment();
        Assert.Equal(0, fired);
        counter.Increment();
        Assert.Equal(1, fired);
        counter.Increment();
        counter.SetCounter(5);
        Assert.Equal(1, fired);
        counter.Reset();
        counter.SetCounter(3);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void J8_ChickenMovesOneTargetAwayFromTheCharacter()
    {
        TestHost.NewRun();
        var chicken = new GameObject("Chicken", typeof(MoveToPosition)).GetComponent<MoveToPosition>();
        chicken.speed = 5;
        var targets = new GameObject("Targets", typeof(ChickenTarget)).GetComponent<ChickenTarget>();
        targets.chicken = chicken;
        // The targets stand at x = −2, 0 and 2; the chicken starts at index 1 and moves at speed
        // 5.
        targets.targets = new[] { -2, 0, 2 }.Select(x => new GameObject("T").transform).ToList();
        for (int i = 0; i < 3; i++) targets.targets[i].position = new Vector3(2 * i - 2, 0);
        targets.selectedIndex = 1;
        var character = new GameObject("Character", typeof(Rigidbody2D), typeof(Collider2D)).GetComponent<Collider2D>();
        character.transform.position = new Vector3(-1, 0);
        Engine.Step();

        // Before Activate no character is known, so no target is chosen.
        targets.SelectTarget();
        Assert.Null(chicken.target);
        targets.Activate(character);
        targets.SelectTarget();
        Engine.Step(5);
        // Within 25 frames of this reselect, the chicken rests on the target at x = 2.
        character.transform.position = new Vector3(3, 0);
        targets.SelectTarget();
        Engine.Step(25);
        Assert.Equal(new Vector3(2, 0), chicken.transform.position);

        // Three more selections with the character still at x = 3 leave the chicken at index 0, at
        // x = −2.
        for (int i = 0; i < 3; i++)
        {
            targets.SelectTarget();
            Engine.Step(25);
        }
        Assert.Equal(0, targets.selectedIndex);
        Assert.Equal(new Vector3(-2, 0), chicken.transform.position);
    }

    [Fact]
    public void J9_BirdConditionCompletesWhenThePerchIsDoneByTheEndOfAFlight()
    {
        TestHost.NewRun();
        var bird = new GameObject("Bird", typeof(ElectricBird)).GetComponent<ElectricBird>();
        bird.perchCondition = NewCondition();
        bird.birdCondition = NewCondition();
        bird.flyingCondition = NewCondition();
        bird.onActivateFlying.AddListener(() => log.Add("fly"));
        bird.onDeactivateFlying.AddListener(() => log.Add("land"));

        bird.ActivateFlying();
        Engine.Step(50);
        // A second ActivateFlying mid-flight logs no second "fly", and the flight still ends 101
        // frames after the first call.
        bird.ActivateFlying();
        Engine.Step(51);
        Assert.Equal(new[] { "fly", "land" }, log);
        // A flight that ends without the perch being done leaves flyingCondition incomplete.
        Assert.False(bird.flyingCondition.completed);

        bird.ActivateFlying();
        Engine.Step(50);
        // The perch is done mid-flight, but birdCondition waits until that flight ends 50 frames
        // later.
        bird.perchCondition.Complete();
        Assert.False(bird.birdCondition.completed);
        Engine.Step(50);
        Assert.True(bird.birdCondition.completed && bird.flyingCondition.completed);
        Assert.Equal(new[] { "fly", "land", "fly" }, log);

        // With the perch still done, a new flight completes birdCondition at once.
        bird.birdCondition.Uncomplete();
        bird.ActivateFlying();
        Assert.True(bird.birdCondition.completed);
    }
}
