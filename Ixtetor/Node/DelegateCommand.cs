/*
 * Two INodifyCommand implementations that wrap a delegate, one without a parameter and one taking
 * a T. With no condition given, a command can always execute. CanExecuteChanged fires only when
 * RaiseCanExecuteChanged is called.
 */
using System;

namespace Ixtetor.Node
{
    public class DelegateCommand : INodifyCommand
    {
        private readonly Action m_action;
        private readonly Func<bool>? m_condition;

        public DelegateCommand(Action Action, Func<bool>? ExecuteCondition)
        {
            m_action = Action;
            m_condition = ExecuteCondition;
        }

        public event EventHandler? CanExecuteChanged;

        public bool CanExecute(object? parameter) => m_condition?.Invoke() ?? true;

        public void Execute(object? parameter) => m_action();

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class DelegateCommand<T> : INodifyCommand
    {
        private readonly Action<T> m_action;
        private readonly Func<T, bool>? m_condition;

        public DelegateCommand(Action<T> Action, Func<T, bool>? ExecuteCondition)
        {
            m_action = Action;
            m_condition = ExecuteCondition;
        }

        public event EventHandler? CanExecuteChanged;

        /// <summary>
        /// A parameter that is not a T, null included, reaches both the condition and the action as
        /// default(T).
        /// </summary>
        public bool CanExecute(object? parameter) => m_condition?.Invoke(parameter is T value ? value : default) ?? true;

        public void Execute(object? parameter) => m_action(parameter is T value ? value : default);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
