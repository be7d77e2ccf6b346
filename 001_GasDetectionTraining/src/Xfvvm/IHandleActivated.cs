/*
 * Pairs an OnActivated call with an Activated event.
 */
using System;

namespace GasDetectionTraining.Xfvvm
{
    public interface IHandleActivated
    {
        void OnActivated();

        event Action Activated;
    }
}
