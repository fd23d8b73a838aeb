// Replacement of the Behavior Designer library (BehaviorDesigner.Runtime). A tree's content is an
// asset that is not here; its plainest working form is a text asset, Resources/BT/<tree name>.txt,
// read line by line:
//   var <name> int|string|gameobject   a variable the game sets through GetVariable
//   wait <seconds>                     waits that long
//   send <component type> <method>     calls the method on the scene's first active component of that
//                                      type (or of a type derived from it); the runner's own object first
// EnableBehavior runs the steps from the top; DisableBehavior stops them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; internal set; }
    }

    public class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
    }

    public class SharedInt : SharedVariable<int> { }
    public class SharedString : SharedVariable<string> { }
    public class SharedGameObject : SharedVariable<GameObject> { }

    public class BehaviorTree : MonoBehaviour
    {
        /// <summary>The tree asset's name; the object's name when not set.</summary>
        public string treeName = "";

        private readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();
        private List<string[]> steps;
        private Coroutine running;

        private List<string[]> Steps
        {
            get
            {
                if (steps != null) return steps;
                steps = new List<string[]>();
                TextAsset asset = Resources.Load("BT/" + (string.IsNullOrEmpty(treeName) ? gameObject.name : treeName)) as TextAsset;
                if (asset == null) return steps;
                foreach (string raw in asset.text.Split('\n'))
                {
                    string[] words = raw.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0 || words[0].StartsWith("#")) continue;
                    if (words[0] == "var") Declare(words[1], words[2]);
                    else steps.Add(words);
                }
                return steps;
            }
        }

        private void Declare(string name, string type)
        {
            SharedVariable v = type == "int" ? new SharedInt() : type == "string" ? new SharedString() : (SharedVariable)new SharedGameObject();
            v.Name = name;
            variables[name] = v;
        }

        public SharedVariable GetVariable(string name)
        {
            _ = Steps;
            return variables.TryGetValue(name, out SharedVariable v) ? v : null;
        }

        public void EnableBehavior()
        {
            DisableBehavior();
            if (gameObject.activeInHierarchy) running = StartCoroutine(Run());
        }

        public void DisableBehavior()
        {
            if (running != null) StopCoroutine(running);
            running = null;
        }

        private IEnumerator Run()
        {
            foreach (string[] step in Steps.ToList())
            {
                if (step[0] == "wait")
                    yield return new WaitForSeconds(float.Parse(step[1], CultureInfo.InvariantCulture));
                else if (step[0] == "send")
                {
                    MonoBehaviour target = FindOfType(step[1]);
                    if (target != null) target.SendMessage(step[2]);
                }
            }
            running = null;
        }

        private MonoBehaviour FindOfType(string typeName)
        {
            bool Is(MonoBehaviour c) { for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == typeName) return true; return false; }
            return GetComponentsInParent().FirstOrDefault(Is)
                ?? Player.Roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).FirstOrDefault(Is);
        }

        private IEnumerable<MonoBehaviour> GetComponentsInParent()
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (MonoBehaviour c in t.GetComponents<MonoBehaviour>()) yield return c;
        }
    }
}
