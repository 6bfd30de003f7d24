using Game.Components;
using uFrame.IOC;
using uFrame.Kernel;
using UniRx;
using UnityEngine;

namespace Game.Services
{
    /// <summary>
    /// Shows the dialogue named in config table "dialogues" (keys "icon" and "text", a translation
    /// key). With addInputLayer the "dialogue" input frame is pushed and a click closes the
    /// dialogue (only the right button when onlyRMB); without it the tutorial hides it.
    /// </summary>
    public class ShowDialogueCmd
    {
        public string name;
        public bool addInputLayer = true;
        public bool onlyRMB;
    }

    public class HideDialogueCmd
    {
    }

    public class DialogueService : SystemServiceMonoBehavior
    {
        [Inject]
        public InputService inputService;

        public UIDialogueTooltip tooltip;

        private bool inputLayer;
        private bool onlyRMB;
        private int shownFrame;

        public override void Setup()
        {
            base.Setup();
            OnEvent<ShowDialogueCmd>().Subscribe(x => Show(x));
            OnEvent<HideDialogueCmd>().Subscribe(x => Hide());
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded).Subscribe(x => Hide());
            tooltip.gameObject.SetActive(false);
        }

        private void Show(ShowDialogueCmd cmd)
        {
            var section = ConfigDatabase.instance.GetSection("dialogues", cmd.name);
            tooltip.gameObject.SetActive(true);
            tooltip.Setup(section.GetString("icon", string.Empty), section.GetString("text", cmd.name));
            onlyRMB = cmd.onlyRMB;
            shownFrame = Time.frameCount;
            if (cmd.addInputLayer && !inputLayer)
            {
                inputService.Push("dialogue");
            }
            else if (!cmd.addInputLayer)
            {
                PopInputLayer();
            }
            inputLayer = cmd.addInputLayer;
        }

        private void Hide()
        {
            tooltip.gameObject.SetActive(false);
            PopInputLayer();
            inputLayer = false;
        }

        /// <summary>
        /// Pops only the dialogue's own frame, never one another window pushed above it.
        /// </summary>
        private void PopInputLayer()
        {
            if (inputLayer && inputService.GetCurrentFrame() == "dialogue")
            {
                inputService.Pop();
            }
        }

        /// <summary>
        /// The click that led to the dialogue, in the frame it was shown, does not close it.
        /// </summary>
        public void Update()
        {
            if (inputLayer && Time.frameCount > shownFrame && inputService.GetInputDown("dialogue", onlyRMB ? eInputType.ALTERNATE : eInputType.NORMAL))
            {
                Hide();
            }
        }
    }
}
