/*
 * Shows one hint panel in response to ShowHintCmd and hides it on HideHintCmd or on scene unload.
 * Show fills the header and description from the target. It then fills the three resource parts,
 * applying the command's overrides and flags. ShowResources switches each part on or off and hands
 * its resources to UIHintResources. The shown target is remembered, so a HideHintCmd closes the
 * panel only when it names that same target.
 */
using Game.Classes;
using Game.Components;
using Game.Interfaces;
using Game.Utils;
using uFrame.Kernel;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Services
{
    /// <summary>
    /// Every part is shown unless its flag is cleared, and the header has the panel's normal text
    /// colour unless set; a hover hint sets only the target.
    /// </summary>
    public class ShowHintCmd
    {
        public IHintable target;
        public string overrideHeader;
        public Color headerColor = new Color().RGB(36, 9, 1);
        public Resource[] overrideRequire;
        /// <summary>
        /// Any type other than WORKER makes the require part appear even when nothing is required.
        /// Only that part receives this type.
        /// </summary>
        public WorkerEntity.eWorkerType workerType = WorkerEntity.eWorkerType.WORKER;
        public bool showDescription = true;
        public bool showRequire = true;
        public bool showProduce = true;
        public bool showWillProduce = true;
        public bool click;
    }

    public class HideHintCmd
    {
        /// <summary>
        /// Must equal the target currently shown, or the command is ignored.
        /// </summary>
        public IHintable target;
    }

    /// <summary>
    /// One hint panel in the kernel UI, showing one target at a time over its hint position.
    /// Children of the panel: "header", "description" (Text), and "require", "produce",
    /// "willproduce", each a UIHintResources with a "Text" child for its caption.
    /// </summary>
    public class HintService : SystemServiceMonoBehavior
    {
        public GameObject panel;

        /// <summary>
        /// Null while hidden. This lets an earlier target's HideHintCmd leave a newer hint open.
        /// </summary>
        private IHintable target;

        public override void Setup()
        {
            base.Setup();
            OnEvent<ShowHintCmd>().Subscribe(x => Show(x));
            OnEvent<HideHintCmd>().Where(x => x.target == target).Subscribe(x => Hide());
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded).Subscribe(x => Hide());
            panel.SetActive(false);
        }

        private void Show(ShowHintCmd cmd)
        {
            var entity = cmd.target as ResourceMapEntity;
            // Targets that are not a ResourceMapEntity are ignored, so any panel already shown
            // stays as it was.
            if (entity == null)
            {
                return;
            }
            target = cmd.target;
            panel.SetActive(true);
            panel.transform.position = entity.GetHintPosition();

            var header = panel.transform.FindChild("header").GetComponent<Text>();
            header.text = string.IsNullOrEmpty(cmd.overrideHeader) ? entity.GetHeader() : cmd.overrideHeader;
            header.color = cmd.headerColor;

            var description = panel.transform.FindChild("description").gameObject;
            description.SetActive(cmd.showDescription);
            description.GetComponent<Text>().text = entity.GetDescription();

            // A non-null overrideRequire replaces the target's requirements, even when it is
            // empty.
            var require = cmd.overrideRequire ?? entity.GetRequire();
            var brother = cmd.workerType != WorkerEntity.eWorkerType.WORKER;
            ShowResources("require", cmd.showRequire && (require.Length > 0 || brother), entity.GetRequireString(), require, true, cmd);
            ShowResources("produce", cmd.showProduce && entity.GetProduce().Length > 0, entity.GetProduceString(), entity.GetProduce(), false, cmd);
            ShowResources("willproduce", cmd.showWillProduce && entity.GetWillProduce().Length > 0, entity.GetWillProduceString(), entity.GetWillProduce(), false, cmd);
        }

        /// <summary>
        /// Only the require call passes check as true, so the other parts always get WORKER. A
        /// hidden part keeps its old caption and resources until it is shown again.
        /// </summary>
        private void ShowResources(string part, bool show, string caption, Resource[] resources, bool check, ShowHintCmd cmd)
        {
            var partTransform = panel.transform.FindChild(part);
            partTransform.gameObject.SetActive(show);
            if (show)
            {
                partTransform.FindChild("Text").GetComponent<Text>().text = caption;
                partTransform.GetComponent<UIHintResources>().Setup(resources, check, check ? cmd.workerType : WorkerEntity.eWorkerType.WORKER, cmd.click);
            }
        }

        private void Hide()
        {
            target = null;
            panel.SetActive(false);
        }
    }
}
