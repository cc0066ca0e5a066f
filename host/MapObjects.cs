// The map parts of the tutorial scene and BattleScene1 (prefabs under Resources/Map), placed and set as a
// scene holds them, and what the host adds to show them: each part's state as a text that `screen`
// prints and the log repeats when it changes.
using SydaVan;
using UnityEngine;
using UnityEngine.UI;

public static class MapObjects
{
    private static Transform sRoot;

    public static void Build(string scene, GameUiController hud)
    {
        if (scene != Constant.TUTORIAL_SCENE_NAME && scene != "BattleScene1")
        {
            return;
        }
        sRoot = new GameObject("Map").AddComponent<MapWatch>().transform;
        sRoot.GetComponent<MapWatch>().mPlayerCtrl = hud.mSelfPlayerCtrl;
        if (scene == Constant.TUTORIAL_SCENE_NAME)
        {
            // The four prompts along the player's path, with a book and a barrel beside it.
            Spot(hud, GameInteractiveSwitch.Tutorial_Move, 0f);
            Spot(hud, GameInteractiveSwitch.Tutorial_Attack, 3f);
            Spot(hud, GameInteractiveSwitch.Tutorial_Blink, 5f);
            Spot(hud, GameInteractiveSwitch.Tutorial_ReleaseSkill, 8f);
            Part("Book", new Vector3(1.5f, 0f, 0f));
            Part("Barrel", new Vector3(9f, 0f, 0f));
        }
        else
        {
            Part("LoopTrap", new Vector3(0f, -3f, 0f));
            // The lever opens its trap a second after the turn, and a reset closes it 3 s later.
            var normal = Trap("LeverTrap", TrapTriggerType.NormalSwitch, new Vector3(-3f, -3f, 0f), new Vector3(-3f, 0f, 0f));
            normal.mIsDelayTimeTrigger = true;
            normal.mDelayTriggerTime = 1f;
            normal.mIsReset = true;
            normal.mDelayResetTime = 3f;
            // Armed by standing on its switch, flipped by a tap; the camera pans to the trap.
            Trap("InteractiveTrap", TrapTriggerType.Interactive, new Vector3(-9f, 3f, 0f), new Vector3(-3f, 3f, 0f)).mIsMoveCamera = true;
            Part("Book", new Vector3(-1.5f, 0f, 0f));
            Part("Barrel", new Vector3(-5f, 0f, 0f));
            Part("MovePoint", new Vector3(-6f, 2f, 0f));
        }
    }

    private static GameObject Part(string prefab, Vector3 position)
    {
        GameObject part = Object.Instantiate(Resources.Load<GameObject>("Map/" + prefab));
        part.name = prefab;
        part.transform.SetParent(sRoot, false);
        part.transform.position = position;
        return part;
    }

    private static void Spot(GameUiController hud, GameInteractiveSwitch type, float x)
    {
        var spot = Part("TutorialSpot", new Vector3(x, 0f, 0f)).GetComponent<InteractiveSwitchCtrl>();
        spot.name = type.ToString();
        spot.mSwitch = type;
        spot.mSelfPlayerCtrl = hud.mSelfPlayerCtrl;
    }

    private static MapTrapCtrl Trap(string name, TrapTriggerType type, Vector3 position, Vector3 switchPosition)
    {
        var trap = Part("SwitchTrap", position).GetComponent<MapTrapCtrl>();
        trap.name = name;
        trap.mTriggerType = type;
        trap.mTriggersRoot.GetChild(0).position = switchPosition;
        return trap;
    }
}

// Writes each map part's state into a text on it (the root's: books picked up and the camera pan).
public class MapWatch : MonoBehaviour
{
    public SelfPlayerController mPlayerCtrl;

    private void LateUpdate()
    {
        Show(transform, "books " + mPlayerCtrl.mAddBookCount + (mPlayerCtrl.mIsMoveCamera ? ", camera pan, game " + BattleContext.Instance.mGameStatus : ""));
        foreach (Transform part in transform)
        {
            Show(part, State(part));
        }
    }

    private string State(Transform part)
    {
        var trap = part.GetComponent<MapTrapCtrl>();
        if (trap != null)
        {
            string state = trap.mTrapStatus.ToString();
            foreach (Transform t in trap.mTriggersRoot)
            {
                var sw = t.GetComponent<MapSwitchTriggerCtrl>();
                state += ", switch " + (sw.mCurSwitchValue ? "on" : "off") + (sw.mInteractiveMark.gameObject.activeSelf ? ", mark shown" : "");
            }
            return state + (trap.mIsChanging ? ", changing" : "") + (trap.mResetActionID != -1 || trap.mResetActionMoveCameraID != -1 ? ", reset pending" : "");
        }
        var unit = part.GetComponent<UnitController>();
        if (unit != null)
        {
            return unit.mSprite.sprite == unit.mDeadSprite ? "broken" : "standing";
        }
        var spot = part.GetComponent<InteractiveSwitchCtrl>();
        if (spot != null)
        {
            return mPlayerCtrl.mGameSwitch == spot.mSwitch ? "player here" : "spot";
        }
        var point = part.GetComponent<MovePointController>();
        return point != null ? (point.mPoint.color.a == 0 ? "hidden" : "shown") : "book";
    }

    private static void Show(Transform part, string state)
    {
        Text text = part.GetComponent<Text>() ?? part.gameObject.AddComponent<Text>();
        if (text.text != state)
        {
            text.text = state;
            Debug.Log("map " + part.name + ": " + state);
        }
    }
}
