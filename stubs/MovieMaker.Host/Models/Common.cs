// Stand-in for the host's small shared models: commands, labelled values, combo box items and the
// module status that the host reports.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MovieMaker.Models.Interfaces;

namespace MovieMaker.Models.Base
{
    public class CommandBase : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public CommandBase(Action<object> execute) : this(execute, null)
        {
        }

        public CommandBase(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _execute(parameter);
    }

    public class LabelledValue<T>
    {
        public LabelledValue(string label, T value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }
        public T Value { get; set; }
    }
}

namespace MovieMaker.Models.CustomerListBoxModel
{
    public class CoustomerComboBoxItem
    {
        public CoustomerComboBoxItem(string display, string selectedValue)
        {
            Display = display;
            SelectedValue = selectedValue;
        }

        public string Display { get; }
        public string SelectedValue { get; }
    }
}

namespace MovieMaker.Models.OperationFlow
{
    public class ModulesStatusEntity
    {
        public ModulesStatus Status { get; set; }
        public IList<ITimeLineItem> SelectedContent { get; set; }
    }
}
