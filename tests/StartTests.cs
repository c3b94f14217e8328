/*
 * Checks how a start mode given to MainScene reaches NavManager, the main menu and the
 * flight/ground controller, and how mode calls and menu toggles then switch NavManager's state,
 * its views, the GPS component and the reset button. Each test builds the scene through Start and
 * lets start-up run before asserting. SceneTest gives every test an empty scene and fresh data
 * folders.
 */
using UnityEngine;
using Xunit;

// The start's scene (example/MainScene.cs), as the program joins it.
public class StartTests : SceneTest
{
    /// <summary>
    /// Builds the scene in the requested mode, then runs three 0.1 s steps so the start-up messages
    /// have been delivered before any test asserts.
    /// </summary>
    static MainScene Start(NavManager.NavState mode)
    {
        MainScene scene = MainScene.Build(mode);
        Host.Step(3, 0.1f);
        return scene;
    }

    [Fact] // J01
    public void StartModeReachesNavManagerTheMenuAndTheFlightControllerThenSendsItsMessages()
    {
        MainScene scene = Start(NavManager.NavState.groundMode);
        // The one start mode must appear in all four places: NavManager, the menu, the controller
        // (as its GROUND enum) and the ground toggle.
        Assert.Equal(NavManager.NavState.groundMode, scene.Nav.startState);
        Assert.Equal(NavManager.NavState.groundMode, scene.Menu.m_startMode);
        Assert.Equal(FlightGroundModeController.Modes.GROUND, scene.FlightGround.m_StartMode);
        Assert.True(scene.FlightGround.m_groundToggle.value);
        Assert.Equal(NavManager.NavState.groundMode, scene.Nav.State);

        // In flight mode the reset button is shown, and in AR mode it is hidden again.
        scene.StartMode.SetFlightMode();
        Assert.Equal(NavManager.NavState.flightMode, scene.Nav.State);
        Assert.True(scene.ResetButton.activeSelf);
        scene.StartMode.SetArMode();
        Assert.Equal(NavManager.NavState.arMode, scene.Nav.State);
        Assert.False(scene.ResetButton.activeSelf);
        // Each of these start arguments makes Program.Main return 2: a number, two modes joined by
        // a comma, and homeMode, even though homeMode is a NavState value.
        foreach (string bad in new[] { "42", "arMode,gpsMode", "homeMode" }) Assert.Equal(2, Program.Main(new[] { bad }));
    }

    [Fact] // J02
    public void MainMenuShowsTheAllowedModesAndPreselectsTheStartOne()
    {
        MainScene scene = Start(NavManager.NavState.galleryMode);
        // Only the start mode's toggle is on, and its label alone takes the selected colour.
        Assert.True(scene.Toggles[NavManager.NavState.galleryMode].value);
        Assert.False(scene.Toggles[NavManager.NavState.flightMode].value);
        Assert.Equal(scene.Texts.m_selectedColor, scene.Labels[NavManager.NavState.galleryMode].color);
        Assert.Equal(scene.Texts.m_unselectedColor, scene.Labels[NavManager.NavState.arMode].color);
        // At start the info panel and the info sheet are both hidden.
        Assert.False(scene.Infos.m_infos.activeSelf);
        Assert.False(scene.InfoSheet.m_fiche.activeSelf);

        scene.Menu.m_allowArMode = false;
        scene.Menu.m_allowGroundMode = false;
        scene.Menu.m_startMode = NavManager.NavState.mapMode;
        // The menu is re-laid out after AR and ground are disallowed and the start mode is changed
        // to map.
        scene.Menu.SetAllowedWidgets();
        Assert.False(scene.Toggles[NavManager.NavState.arMode].gameObject.activeSelf);
        // With ground and AR disallowed, the flight side menu widget is hidden along with the AR
        // toggle.
        Assert.False(scene.Menu.m_widgets.m_flightSideMenuWidget.activeSelf);
        Transform flight = scene.Toggles[NavManager.NavState.flightMode].transform;
        // The remaining toggles are repacked: flight moves to the origin and map to 600 units
        // along x.
        Assert.Equal(Vector3.zero, flight.localPosition);
        Assert.Equal(new Vector3(600f, 0f, 0f), scene.Toggles[NavManager.NavState.mapMode].transform.localPosition);
        Assert.Equal("bouton_parelou", scene.Toggles[NavManager.NavState.mapMode].GetComponent<UISprite>().spriteName);
        // The new start mode, map, becomes the highlighted label.
        Assert.Equal(scene.Texts.m_selectedColor, scene.Labels[NavManager.NavState.mapMode].color);
    }

    [Fact] // J03
    public void ModeNodeSwitchesNavManagerWhichShowsOnlyTheCurrentModesObjects()
    {
        MainScene scene = Start(NavManager.NavState.flightMode);
        // Once start-up has run, loading is READY and only the flight view is active.
        Assert.Equal(NavManager.LoadingState.READY, scene.Nav.Loading);
        Assert.True(scene.Views[NavManager.NavState.flightMode].activeSelf);
        Assert.False(scene.Views[NavManager.NavState.arMode].activeSelf);

        scene.Modes.SetArMode();
        Assert.Equal(NavManager.NavState.arMode, scene.Nav.State);
        Assert.True(scene.Views[NavManager.NavState.arMode].activeSelf);
        Assert.False(scene.Views[NavManager.NavState.flightMode].activeSelf);
        Assert.False(scene.ResetButton.activeSelf);

        scene.Modes.SetGpsMode();
        // GPS is checked only after two more 0.1 s steps, when both GPS and the reset button are
        // enabled.
        Host.Step(2, 0.1f);
        Assert.Equal(NavManager.NavState.gpsMode, scene.Nav.State);
        Assert.True(scene.Gps.enabled && scene.ResetButton.activeSelf);

        scene.Modes.SetMapMode();
        Host.Step(2, 0.1f);
        // Leaving for map mode turns GPS off again after the same two steps.
        Assert.False(scene.Gps.enabled);
        scene.Modes.SetGalleryMode();
        Assert.True(scene.Views[NavManager.NavState.galleryMode].activeSelf);
        scene.Modes.SetGroundMode();
        Assert.Equal(NavManager.NavState.groundMode, scene.Nav.State);
        scene.Modes.SetHomeMode();
        Assert.True(scene.Views[NavManager.NavState.homeMode].activeSelf);
        // Each switch deactivates the previous mode's view, so after home mode the ground view is
        // off.
        Assert.False(scene.Views[NavManager.NavState.groundMode].activeSelf);

        // The menu's toggles, clicked or set, switch the mode and its labels.
        scene.Toggles[NavManager.NavState.mapMode].SendMessage("OnClick");
        Assert.Equal(NavManager.NavState.mapMode, scene.Nav.State);
        // Setting a toggle's value, with no click, also changes the mode and recolours its label.
        scene.Toggles[NavManager.NavState.gpsMode].value = true;
        Assert.Equal(NavManager.NavState.gpsMode, scene.Nav.State);
        Assert.Equal(scene.Texts.m_selectedColor, scene.Labels[NavManager.NavState.gpsMode].color);
    }
}
