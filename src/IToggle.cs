/*
 * A toggle with a settable on state and subscription to bool callbacks.
 */
using System;
using UnityEngine;

public interface IToggle {
    bool isOn { get; set; }
    void Subscribe (Action<bool> isActive);
}
