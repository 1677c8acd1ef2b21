/*
 * Builds a two-button confirmation modal on the shared template, recording Secondary as the
 * pressed button from the start.
 */
using System;
using Caldelor.Presentation.Mobile.Resources.Localization;

namespace Caldelor.Presentation.Mobile.Pages.Modals;

public class ConfirmationModal : GeneralModalTemplate
{
    /// <summary>
    /// A null cancelButtonText falls back to the localized cancel label, while a null cancelAction
    /// is passed on unchanged.
    /// </summary>
    public ConfirmationModal(
        string title,
        string content,
        string actionButtonText,
        Action action,
        string cancelButtonText = null,
        Action cancelAction = null
    ) : base(
        title,
        content,
        actionButtonText,
        action,
        cancelButtonText ?? Localization.Modal_CancelButtonText,
        cancelAction
    ) => _buttonPressed = ButtonPressed.Secondary;
}
