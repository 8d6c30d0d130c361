/*
 * Groups BlinkableElements by identifier and starts or stops blinking for a whole group at once.
 * blinkableElements holds every registered element, and current holds the groups now blinking, so
 * a repeated StartBlink first stops the running group before restarting it.
 */
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils.Services;

namespace Uncle
{
    public class BlinkableService : IService
    {
        private Dictionary<string, List<BlinkableElement>> blinkableElements;
        /// <summary>
        /// Holds references to the same lists as blinkableElements, so elements added or removed
        /// while blinking are also seen by StopBlink.
        /// </summary>
        private Dictionary<string, List<BlinkableElement>> current;

        public BlinkableService()
        {
            blinkableElements = new Dictionary<string, List<BlinkableElement>>();
            current = new Dictionary<string, List<BlinkableElement>>();
        }

        public void Add(BlinkableElement element)
        {
            if (blinkableElements.ContainsKey(element.Identifier) == false)
            {
                blinkableElements.Add(element.Identifier, new List<BlinkableElement>());
            }

            blinkableElements[element.Identifier].Add(element);
        }

        public void Remove(BlinkableElement element)
        {
            if (blinkableElements.ContainsKey(element.Identifier) == true)
            {
                blinkableElements[element.Identifier].Remove(element);
            }
        }

        public void StartBlink(string identifier)
        {
            // Unknown identifiers are ignored; an identifier whose elements were all removed keeps
            // an empty list and blinks nothing.
            if (blinkableElements.ContainsKey(identifier) == false)
            {
                return;
            }

            if (current.ContainsKey(identifier) == true)
            {
                StopBlink(identifier);
            }

            current.Add(identifier, blinkableElements[identifier]);

            foreach (var element in current[identifier])
            {
                element.StartBlink();
            }
        }

        public void StopBlink(string identifier)
        {
            if (current.ContainsKey(identifier) == false)
            {
                return;
            }

            foreach (var element in current[identifier])
            {
                element.StopBlink();
            }

            current.Remove(identifier);
        }
    }
}
