// Stand-in for the Gravitons modal package (not the package itself): ModalManager shows the modal
// registered under a name on a kept object, and a click on a button runs its callback.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gravitons.UI.Modal
{
    public abstract class ModalContentBase { }

    public class GenericModalContent : ModalContentBase
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }

    public class ModalButton
    {
        public string Text { get; set; }
        public Action Callback { get; set; }
        public GenericModal.ButtonColor Color { get; set; }
        public bool CloseModalOnClick { get; set; }
        public bool IsActive { get; set; }
    }

    public abstract class Modal : MonoBehaviour
    {
        public ModalButton[] Buttons { get; internal set; } = Array.Empty<ModalButton>();

        public abstract void Show(ModalContentBase modalContent, params ModalButton[] modalButton);

        public virtual void Close() => Destroy(gameObject);

        protected virtual void OnDestroy() => Console.WriteLine($"[Modal] closed {gameObject.name}");
    }

    /// <summary>The "Default" modal: a title, a body and its buttons, shown as one console line.</summary>
    public class GenericModal : Modal
    {
        public enum ButtonColor { Gray, Blue, Red, Green }

        public string Title { get; private set; }
        public string Body { get; private set; }

        public override void Show(ModalContentBase modalContent, params ModalButton[] modalButton)
        {
            var content = (GenericModalContent)modalContent;
            Title = content.Title;
            Body = content.Body;
            gameObject.name = $"{Title}: {Body}";
            var labels = string.Concat(Buttons.Where(b => b.IsActive).Select(b => $" [{b.Text}]"));
            Console.WriteLine($"[Modal] {Title}: {Body}{labels}");
        }
    }

    public class ModalManager : MonoBehaviour
    {
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static ModalManager instance;

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>Registers the (inactive) object that Show clones for a modal type.</summary>
        public static void Register(string modalType, GameObject template)
        {
            template.SetActive(false);
            templates[modalType] = template;
        }

        public static Modal Show(string modalType, ModalContentBase modalContent, params ModalButton[] modalButtons)
        {
            var clone = Instantiate(templates[modalType], instance == null ? null : instance.transform);
            clone.SetActive(true);
            var modal = clone.GetComponent<Modal>();
            modal.Buttons = modalButtons ?? Array.Empty<ModalButton>();
            modal.Show(modalContent, modal.Buttons);
            return modal;
        }

        public static void RemoveAll<T>(bool immediate) where T : Modal
        {
            foreach (var modal in FindObjectsOfType<T>())
            {
                if (immediate) Destroy(modal.gameObject);
                else modal.Close();
            }
        }

        /// <summary>Clicks the button with this label on the newest open modal that has one.</summary>
        public static bool Click(string label)
        {
            foreach (var modal in FindObjectsOfType<Modal>().Reverse())
            {
                var button = modal.Buttons.FirstOrDefault(b => b.IsActive && string.Equals(b.Text, label, StringComparison.OrdinalIgnoreCase));
                if (button == null) continue;
                if (button.CloseModalOnClick) modal.Close();
                if (button.Callback != null) Engine.Guard(button.Callback);
                return true;
            }
            return false;
        }
    }
}
