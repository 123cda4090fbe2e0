using System;
using System.Diagnostics;
using System.Windows.Input;

namespace DSATray
{
  /// <summary>
  /// Provides a Input command we can bind to
  /// </summary>
  public class RelayCommand : ICommand
  {
    readonly Action<object> _execute;
    readonly Predicate<object> _canExecute;

    /// <summary>
    /// Constructor, action is execution, no can execute is provided.
    /// </summary>
    /// <param name="execute"></param>
    public RelayCommand(Action<object> execute):this(execute, null)
    {
    }

    /// <summary>
    /// Constructor action and can execute are provided
    /// </summary>
    /// <param name="execute">action to execute when command occurs</param>
    /// <param name="canExecute"> Can the action execute</param>
    public RelayCommand(Action<object> execute, Predicate<object> canExecute)
    {
      // A null action is rejected here, so Execute never has to check for it.
      if (execute == null)
        throw new ArgumentNullException("execute");

      _execute = execute;
      _canExecute = canExecute;
    }

    [DebuggerStepThrough]
    public bool CanExecute(object parameter)
    {
      // With no predicate the command can always run.
      return _canExecute == null || _canExecute(parameter);
    }

    public event EventHandler CanExecuteChanged
    {
      // The event is tied to CommandManager.RequerySuggested, so WPF checks CanExecute again on
      // its own input events and callers never raise it themselves.
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    /// <summary>
    /// Handle the excute of the command
    /// </summary>
    /// <param name="parameter"></param>
    public void Execute(object parameter)
    {
      _execute(parameter);
    }
  }
}
