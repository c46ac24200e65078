using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Scene 0 in code: creates the objects that the scene file holds in Unity and wires each script's
/// fields as the editor does.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// The layer each screen's widgets sit under, by field prefix or by whole field name.
    /// </summary>
    static readonly Dictionary<string, string> layers = new Dictionary<string, string>
    {
        { "draw", "DrawLayer" }, { "upgradePanel", "DrawLayer" }, { "btnResetRV", "DrawLayer" }, { "btnRVCannon", "DrawLayer" },
        { "play", "GameplayLayer" }, { "scoreText", "GameplayLayer" }, { "win", "WinLayer" }, { "progressBar", "WinLayer" },
        { "over", "GameoverLayer" }, { "settings", "SettingsLayer" }, { "btnSwitchSound", "SettingsLayer" },
    };

    public static void Build()
    {
        var canvas = new GameObject("Canvas").transform;
        var ui = canvas.gameObject.AddComponent<UIManager>();
        // Only fields the editor would serialize, public or marked SerializeField, and only those
        // of object or component type, are wired. Sorting on !EndsWith("Layer") puts false first,
        // so every field ending in Layer is created before the widgets that find it with
        // canvas.Find.
        var fields = typeof(UIManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                && (f.FieldType == typeof(GameObject) || f.FieldType == typeof(GameObject[]) || typeof(Component).IsAssignableFrom(f.FieldType)))
            .OrderBy(f => !f.Name.EndsWith("Layer"));
        foreach (var field in fields)
        {
            // The part before the first underscore picks the layer, so play_enemyFlags goes under
            // GameplayLayer. Names without an underscore, such as scoreText, match as a whole, and
            // a name not in the table stays directly under the canvas.
            var go = new GameObject(field.Name, layers.TryGetValue(field.Name.Split('_')[0], out var layer) ? canvas.Find(layer) : canvas);
            // Array fields get children named 0, 1 and so on: five for play_enemyFlags and two for
            // any other array. A Transform field takes the Transform the object already has
            // instead of adding a second one.
            if (field.FieldType == typeof(GameObject[]))
                field.SetValue(ui, Enumerable.Range(0, field.Name == "play_enemyFlags" ? 5 : 2).Select(i => new GameObject(i.ToString(), go.transform)).ToArray());
            else
                field.SetValue(ui, field.FieldType == typeof(GameObject) ? go : field.FieldType == typeof(Transform) ? go.transform : (object)go.AddComponent(field.FieldType));
        }

        // 32 rank steps, 0 to 310 by tens. Child creates each icon and it is switched off, and the
        // right-hand bar has no step 0.
        for (int n = 0; n <= 310; n += 10)
        {
            Child(canvas, $"GameplayLayer/PlayerNickWidget/Rank/{n}").SetActive(false);
            Child(canvas, $"WinLayer/win_rankUp/Icon/{n}").SetActive(false);
            Child(canvas, $"WinLayer/progressBar/Ranks/Left/{n}").SetActive(false);
            if (n > 0) Child(canvas, $"WinLayer/progressBar/Ranks/Right/{n}").SetActive(false);
        }
        Child(canvas, "WinLayer/progressBar/FirstLevel").AddComponent<TextMeshProUGUI>();
        Child(canvas, "WinLayer/progressBar/LastLevel").AddComponent<TextMeshProUGUI>();
        Child(canvas, "WinLayer/progressBar").AddComponent<Animator>();
        Child(canvas, "DrawLayer/draw_cannonPromo").AddComponent<Animator>();
        // What the code only ever switches on starts off; UIManager.Start sets the layers.
        foreach (var path in new[] { "DrawLayer/draw_bossBanner", "GameplayLayer/play_bossBanner", "DrawLayer/draw_cannonPromo",
            "WinLayer/win_rankUp", "WinLayer/win_tripleCoinParticles", "DrawLayer/draw_RVButtons/0", "DrawLayer/draw_RVButtons/1" })
            Child(canvas, path).SetActive(false);

        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        var follow = camera.AddComponent<MultipleTargetCamera>();
        follow.targets = new List<Transform>();
        // Above and behind the fighters.
        follow.offset = new Vector3(0, 10, -20);
        camera.transform.position = follow.offset;
        camera.AddComponent<MatrixBlender>();

        var level = new GameObject("LevelManager").AddComponent<LevelManager>();
        level.player = CreateFighter("Player", -5);
        level.enemy = CreateFighter("Enemy", 5);
        new GameObject("ABTestManager").AddComponent<ABTestManager>().bosses = true;

        // Added last, so its Start, which raises onDataLoaded, runs after the screens' Start
        // methods have subscribed.
        var game = new GameObject("GameController").AddComponent<GameController>();
        game.levelManager = level;
        // Eight colours ramp from (0, 0.5, 1) at i = 0 to (1, 0.5, 0) at i = 7.
        game.rankColors = Enumerable.Range(0, 8).Select(i => new Color(i / 7f, 0.5f, 1 - i / 7f)).ToArray();
    }

    /// <summary>
    /// The object at the path below parent, made where it is absent.
    /// </summary>
    static GameObject Child(Transform parent, string path)
    {
        // For example, WinLayer/win_rankUp/Icon/0 reuses WinLayer and win_rankUp from the field
        // loop and creates Icon and 0.
        foreach (var name in path.Split('/'))
            parent = parent.Find(name) ?? new GameObject(name, parent).transform;
        return parent.gameObject;
    }

    static Fighter CreateFighter(string name, float x)
    {
        var fighter = new GameObject(name).AddComponent<Fighter>();
        fighter.transform.position = new Vector3(x, 0, 0);
        // The seat is placed by hand because a new child's position starts at zero and does not
        // follow its parent.
        fighter.seat = new GameObject("Seat", fighter.transform);
        fighter.seat.transform.position = fighter.transform.position;
        return fighter;
    }
}
