/*
 * ICommand that runs a supplied delegate, with executability fixed at construction;
 * CanExecuteChanged has empty accessors, so bound controls never re-query and a disabled command
 * stays disabled.
 */
using System;
using System.Windows.Input;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// 処理を受け取って実行するコマンドクラスです。
	/// </summary>
	public class Command : ICommand
	{
		private readonly Action<object> execute;

		private readonly bool canExecute;

		public event EventHandler CanExecuteChanged { add { } remove { } }

		/// <param name="execute">実行する処理</param>
		/// <param name="canExecute">実行可能か</param>
		public Command(Action<object> execute, bool canExecute)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			return this.canExecute;
		}

		public void Execute(object parameter)
		{
			this.execute(parameter);
		}
	}
}
