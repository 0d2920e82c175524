using System.Windows.Input;

namespace AlviVik.Ui.ViewModels
{
    /// <summary>A button's action as an <see cref="ICommand"/>; always executable, since the views
    /// hide or disable what can't be done through their own bindings.</summary>
    public sealed class Command : ICommand
    {
        private readonly Action<object?> _execute;

        public Command(Action execute)
        {
            ArgumentNullException.ThrowIfNull(execute);
            // Wraps the parameterless action and ignores whatever parameter the binding passes.
            _execute = _ => execute();
        }

        public Command(Action<object?> execute)
        {
            ArgumentNullException.ThrowIfNull(execute);
            _execute = execute;
        }

        /// <summary>
        /// CanExecute is always true, so this event is never raised. Handlers are discarded, and
        /// nothing is held by them.
        /// </summary>
        public event EventHandler? CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object? parameter) => true;

        public void Execute(object? parameter) => _execute(parameter);
    }
}
