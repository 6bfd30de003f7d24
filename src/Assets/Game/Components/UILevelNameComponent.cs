/*
 * Shows the translated name of the current level whenever a GameScene finishes loading, using the
 * key "level_N.level_name" in lower case.
 */
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using uFrame.Kernel;

namespace Assets.Game.Components
{
    public class UILevelNameComponent : uFrameComponent {
	    public Text levelName;
	    // Use this for initialization
	    public void Awake () {
	        this.OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Loaded && x.SceneRoot is GameScene).Subscribe(x =>
	        {
                // For levelNumber 4 this looks up "level_4.level_name" and lowercases the
                // translation.
                this.levelName.text = TR._("level_" + (x.SceneRoot as GameScene).Settings.levelNumber + ".level_name").ToLower();
	        });
	    }
    }
}
