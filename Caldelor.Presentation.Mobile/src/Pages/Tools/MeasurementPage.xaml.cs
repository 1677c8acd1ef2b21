/*
 * A page typed to MeasurementViewModel; InitializeComponent builds its whole layout.
 */
using Caldelor.Business.Mobile.ViewModels;

namespace Caldelor.Presentation.Mobile.Pages.Tools;

public partial class MeasurementPage : BaseContentPage<MeasurementViewModel>
{
    public MeasurementPage()
    {
        InitializeComponent();
    }
}
