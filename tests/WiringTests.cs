/*
 * Exercises the small scene-wiring behaviours: delayed message senders, command lists that enable
 * or disable objects, distance triggers, URL openers, and objects that follow or spin. Each test
 * builds bare GameObjects, often kept inactive until their fields are set. It then moves time
 * forward with Host.Step and asserts on Recorder logs, active flags, Host.OpenedUrls or
 * transforms.
 */
using UnityEngine;
using Xunit;

public class WiringTests : SceneTest
{
    [Fact] // J11
    public void SendMessageBehaviourSendsAfterItsDelayAndToItselfWhenNoTarget()
    {
        var rec = Make<Recorder>("receiver");
        var own = rec.gameObject.AddComponent<Recorder>();
        var go = new GameObject("sender");
        // The sender stays inactive until autoStart, delay and messages are set, so the behaviour
        // starts with its final settings when the object is activated.
        go.SetActive(false);
        var smb = go.AddComponent<SendMessageBehaviour>();
        smb.autoStart = true; smb.delay = 0.5f;
        // The second message has no target, so it goes to the sender's own object, which is why a
        // Recorder is added there too.
        smb.messages = new[] { Msg(rec, "Ping", "a"), Msg(null, "Pong") };
        go.AddComponent<Recorder>();
        go.SetActive(true);
        Host.Step(0.1f);
        // At 0.1 s, which is still under the 0.5 s delay, nothing has arrived.
        Assert.Empty(rec.Got);
        Host.Step(5, 0.1f);
        // After five more 0.1 s steps (0.6 s in all) the delay has passed, and Ping:a was
        // delivered exactly once.
        Assert.Equal(new[] { "Ping:a" }, rec.Got);
        Assert.Equal(new[] { "Pong" }, go.GetComponent<Recorder>().Got);

        var item = new PastilleItem { messages = new[] { Msg(rec, "Ping", "b") } };
        // A PastilleItem sends its messages as soon as Send is called, with no delay and no frame
        // step.
        item.Send();
        Assert.Equal("Ping:b", rec.Got[rec.Got.Count - 1]);
    }

    [Fact] // J12
    public void GotoNextRunsItsCommandsThenMessagesThenDisablesItself()
    {
        // a starts inactive, so the Enable command's effect can be seen.
        var a = new GameObject("a"); a.SetActive(false);
        var b = new GameObject("b");
        var parent = new GameObject("p");
        var child = new GameObject("c"); child.transform.parent = parent.transform;
        var rec = Make<Recorder>("r");
        var go = new GameObject("goto"); go.SetActive(false);
        var next = go.AddComponent<GotoNextBehaviour>();
        next.autoStart = true; next.delay = 0.2f; next.autoDisable = true;
        // DisableChild hides the parent's child but leaves the parent active. The last command has
        // a null target, and the assertions below show that the rest of the run still completes.
        next.commands = new[] {
            new GotoNextItem { target = a, action = GotoNextItem.gotoAction.Enable },
            new GotoNextItem { target = b, action = GotoNextItem.gotoAction.Disable },
            new GotoNextItem { target = parent, action = GotoNextItem.gotoAction.DisableChild },
            new GotoNextItem { target = null, action = GotoNextItem.gotoAction.Enable } };
        next.sendMessageWhenDone = true; next.message = Msg(rec, "Ping", "done");
        go.SetActive(true);
        // Three 0.1 s steps pass the 0.2 s delay.
        Host.Step(3, 0.1f);
        Assert.True(a.activeSelf);
        Assert.False(b.activeSelf);
        Assert.True(parent.activeSelf);
        Assert.False(child.activeSelf);
        Assert.Equal(new[] { "Ping:done" }, rec.Got);
        // autoDisable deactivates the GotoNext object itself after its message is sent.
        Assert.False(go.activeSelf);
    }

    [Fact] // J13
    public void EnableObjectAndToggleControllerSwitchTheirTargets()
    {
        var on = new GameObject("on");
        var off = new GameObject("off"); off.SetActive(false);
        var enabler = Make<EnableObject>("enabler");
        enabler.targets = new[] { on, off };
        // Toggle flips each target on its own, so the active one turns off and the inactive one
        // turns on.
        enabler.Toggle();
        Assert.False(on.activeSelf); Assert.True(off.activeSelf);
        enabler.SetEnable();
        Assert.True(on.activeSelf && off.activeSelf);
        enabler.SetDisable();
        Assert.False(on.activeSelf || off.activeSelf);

        var target = new GameObject("target");
        var toggle = Make<ToggleController>("toggle");
        toggle.m_toggleThis = target;
        toggle.m_onDisable = Make<GotoNextBehaviour>("hide");
        toggle.m_onDisable.commands = new[] { new GotoNextItem { target = target, action = GotoNextItem.gotoAction.Disable } };
        toggle.m_onEnable = Make<GotoNextBehaviour>("show");
        toggle.m_onEnable.commands = new[] { new GotoNextItem { target = target, action = GotoNextItem.gotoAction.Enable } };
        // The target starts active, so the first Toggle runs the m_onDisable commands and the
        // second runs the m_onEnable ones.
        toggle.Toggle();
        Assert.False(target.activeSelf);
        toggle.Toggle();
        Assert.True(target.activeSelf);
    }

    [Fact] // J14
    public void SendMessageAtDistanceSendsOnEnterAndExit()
    {
        var rec = Make<Recorder>("r");
        var player = new GameObject("player");
        var zone = Make<SendMessageAtDistance>("zone");
        zone.target = player.transform; zone.activeDistance = 5f;
        zone.onEnterMessage = Msg(rec, "Ping", "in");
        zone.onExitMessage = Msg(rec, "Ping", "out");
        player.transform.position = new Vector3(10, 0, 0);
        // One step at distance 10, outside the 5-unit range, sends nothing.
        Host.Step(0.1f);
        player.transform.position = new Vector3(4, 0, 0);
        Host.Step(2, 0.1f);
        // At exactly 5 units the exit message is sent, so the boundary counts as outside.
        player.transform.position = new Vector3(5, 0, 0);
        Host.Step(0.1f);
        Assert.Equal(new[] { "Ping:in", "Ping:out" }, rec.Got);

        zone.once = true;
        player.transform.position = Vector3.zero;
        Host.Step(0.1f);
        // With once set, entering at distance 0 turns the zone's component off.
        Assert.False(zone.enabled);
        player.transform.position = new Vector3(50, 0, 0);
        zone.SendMessage("StartSendMessageAtDistance");
        Host.Step(0.1f);
        // Across the once-run and the restart at 50 units, exactly one message was added, taking
        // the count from two to three.
        Assert.Equal(3, rec.Got.Count);
    }

    [Fact] // J16
    public void LinksOpenTheirUrlAndSendTheirMessages()
    {
        var open = Make<OpenURL>("open");
        open.m_s_Url = "";
        open.LaunchUrl();
        // An empty URL opens nothing.
        Assert.Empty(Host.OpenedUrls);
        open.m_s_Url = "http://example.org/a";
        open.LaunchUrl();

        var rec = Make<Recorder>("r");
        var go = new GameObject("link"); go.SetActive(false);
        var link = go.AddComponent<WebLinkBehaviour>();
        link.autoStart = true; link.delay = 0.3f; link.myLink = "http://example.org/b c";
        link.sendMessagesWhenDone = true; link.messages = new[] { Msg(rec, "Pong") };
        go.SetActive(true);
        Host.Step(4, 0.1f);
        // The link waits past its 0.3 s delay, then opens its URL with the space encoded as %20
        // and sends Pong.
        Assert.Equal(new[] { "http://example.org/a", "http://example.org/b%20c" }, Host.OpenedUrls);
        Assert.Equal(new[] { "Pong" }, rec.Got);
        // The link's object has a Collider, although the test never adds one.
        Assert.NotNull(go.GetComponent<Collider>());
    }

    [Fact] // J37
    public void FollowTransformAndRotateObjectMoveTheirObject()
    {
        var target = new GameObject("target");
        target.transform.position = new Vector3(1, 2, 3);
        target.transform.rotation = Quaternion.Euler(0, 90, 0);
        var follower = Make<FollowTransform>("follower");
        follower.targetTransform = target.transform;
        follower.offset = new Vector3(0, 1, 0);
        follower.faceForward = true; follower.invertForwardAxis = true;
        var spinner = Make<RotateObject>("spinner");
        spinner.rotationSpeed = 90f;
        Host.Step(2, 0.5f);
        // The offset (0,1,0) is added to the target's (1,2,3), giving (1,3,3).
        Assert.Equal(new Vector3(1, 3, 3), follower.transform.position);
        // The target's forward after 90° about y is (1,0,0), and invertForwardAxis flips it to
        // (-1,0,0).
        Assert.True(Vector3.Distance(new Vector3(-1, 0, 0), follower.transform.forward) < 1e-4f);
        // At 90° per second, two 0.5 s steps turn the spinner 90° about y.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), spinner.transform.rotation) < 0.01f);
    }
}
