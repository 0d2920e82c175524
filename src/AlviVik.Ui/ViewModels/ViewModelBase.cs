using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlviVik.Ui.ViewModels
{
    /// <summary>Change notification for the views' bindings, shared by every view model.</summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void Raise([CallerMemberName] string? name = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        /// <summary>Every property at once (a null name): for changes that touch most of them.</summary>
        protected void RaiseAll() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));

        /// <summary>Stores the value and raises its change; false when it was already that.</summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string? name = null)
        {
            // Uses the type's default equality, so setting the same string or bool raises nothing
            // and returns false. Callers rely on that false to skip writes.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            Raise(name);
            return true;
        }
    }
}
