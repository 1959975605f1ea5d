/*
 * Handles the result of a scene transition once, running OnFailure when the transition did not
 * complete. By default that shows an OK dialog with the status message.
 */
using GameKit;
namespace Lorderix
{
    public class SwitchSceneErrorHandler
    {
        public SwitchSceneErrorHandler()
        {
            // Callers can replace OnFailure or set it to null to show nothing.
            OnFailure = OnFailureDefault;
        }

        IControllerTransitionStatus _status = null;
        public System.Action OnFailure { get; set; }
        bool _done = false;

        public void Handle( IControllerTransitionStatus status )
        {
            // Only the first status is handled; later calls return straight away.
            if ( _done )
            {
                return;
            }
            _done = true;

            // Stored before OnFailure runs because OnFailureDefault reads the message from it.
            _status = status;

            if ( !status.IsCompleted )
            {
                OnFailure?.Invoke();
            }
        }

        protected void OnFailureDefault()
        {
            // A null or empty message shows no dialog.
            if ( !string.IsNullOrEmpty( _status.Message ) )
            {
                ModalDialog.ShowOK( "確認", _status.Message, null, ModalDialog.SizeType.S );
            }
        }
    }
}
