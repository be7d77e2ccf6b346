/*
 * Pairs an OnSuspended call with a Suspended event.
 */
using System;

namespace GasDetectionTraining.Xfvvm
{
    public interface IHandleSuspended
    {
        void OnSuspended();

        event Action Suspended;
    }
}
