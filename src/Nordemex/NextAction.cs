/*
 * Pairs a bool callback with the bool it will receive, so a step can be stored now and run later
 * through InvokeAction.
 */
using System;

namespace Template.Nordemex
{
    public class NextAction
    {
        public Action<bool> actionBool;
        
        public bool boolValue;

        public NextAction()
        {
            
        }

        public NextAction(Action<bool> action, bool value)
        {
            ClearActions();

            actionBool += action;

            boolValue = value;
        }

        public void ClearActions()
        {
            actionBool = null;
        }
        
        public void InvokeAction()
        {
            // If no callback is set, invoking does nothing. That is the case after the
            // parameterless constructor or after ClearActions.
            if (actionBool != null)
            {
                actionBool.Invoke(boolValue);
            }
        }
    }
}
