/*
 * Carries the body text that LoadingModal.Show writes into its text field.
 */
using Gravitons.UI.Modal;

public class LoadingModalContent : ModalContentBase
{
	public string Body { get; set; }
}
