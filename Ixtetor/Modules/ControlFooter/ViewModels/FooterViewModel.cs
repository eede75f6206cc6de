using Ixtetor.Event;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Ixtetor.Modules.ControlFooter.ViewModels
{
    /// <summary>
    /// Shows the processing state published on the event bus, and toggles and clears the designer's
    /// console.
    /// </summary>
    public class FooterViewModel : BindableBase
    {
        private ProcessingState m_processingState;

        public FooterViewModel(IEventAggregator EventBus)
        {
            ToggleConsoleCommand = new DelegateCommand(() => EventBus.GetEvent<ToggleWorkflowConsoleEvent>().Publish());
            ClearConsoleCommand = new DelegateCommand(() => EventBus.GetEvent<ClearWorkflowConsoleEvent>().Publish());

            // The engine publishes from its worker thread.
            EventBus.GetEvent<ProcessingStatusEvent>().Subscribe(state => ProcessingState = state, ThreadOption.UIThread, true);
        }

        public ProcessingState ProcessingState
        {
            get => m_processingState;
            set => SetProperty(ref m_processingState, value);
        }

        public DelegateCommand ToggleConsoleCommand { get; }
        public DelegateCommand ClearConsoleCommand { get; }
    }
}
