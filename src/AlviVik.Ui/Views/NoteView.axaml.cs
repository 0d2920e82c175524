/*
 * Loads NoteView's layout from its markup; the code adds no behaviour of its own.
 */
using Avalonia.Controls;

namespace AlviVik.Ui.Views
{
    public partial class NoteView : UserControl
    {
        public NoteView()
        {
            InitializeComponent();
        }
    }
}
