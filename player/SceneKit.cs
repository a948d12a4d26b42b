/*
 * Builds scene content in code: plain and UI objects, components added by type, sprites and sounds
 * made from names, Animator controllers and Spine skeletons with timed events, and local
 * positions. Fill is the central helper. Through reflection it creates a child object for each
 * named field of a component and assigns that object to the field, so each object's name equals
 * the name of the field that refers to it.
 */
using System;
using System.Reflection;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What a scene file holds, written as code: objects, components, inspector references,
    /// placeholder art and sound, and the animation clips.
    /// </summary>
    internal static class SceneKit
    {
        /// <summary>
        /// Gem art, indexed by ItemType (the Magic Star first); the names are what show prints.
        /// </summary>
        private static readonly string[] GemNames = { "Star", "Green", "Blue", "Red", "Yellow", "Violet", "White" };

        /// <summary>
        /// A child of a UI object is a UI object too (it gets a RectTransform).
        /// </summary>
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            // A parent with a RectTransform makes the child a UI object; any other parent, or
            // none, gives a plain Transform. SetParent with worldPositionStays false keeps the
            // local position at its default instead of converting it from world coordinates.
            GameObject go = parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static GameObject Ui(string name, Transform parent = null, bool active = true)
        {
            // Unlike Obj, this always gives a RectTransform, even at the root or under a non-UI
            // parent.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return (T)Add(typeof(T), name, parent, active);
        }

        /// <summary>
        /// A button comes with its image, as in Unity.
        /// </summary>
        public static Component Add(Type type, string name, Transform parent, bool active)
        {
            GameObject go = Obj(name, parent, active);
            if (type == typeof(Button))
            {
                // The Image is added to the same object before the Button.
                go.AddComponent<Image>();
            }
            return go.AddComponent(type);
        }

        public static Text Txt(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Sprite[] Sprites(params string[] names)
        {
            // Makes one sprite per name, in the given order. Callers use that order as an index,
            // as in the off/on sprite pairs.
            return Array.ConvertAll(names, n => new Sprite(n));
        }

        public static Sprite[] Gems()
        {
            return Sprites(GemNames);
        }

        /// <summary>
        /// Creates, under parent, one object per named field of target, named after the field and
        /// carrying the field's component type, and wires the field to it.
        /// </summary>
        public static void Fill(object target, Transform parent, params string[] fields)
        {
            foreach (string name in fields)
            {
                // Private fields are found as well as public ones. A misspelt field name throws an
                // ArgumentException that names the type.
                FieldInfo f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new ArgumentException(target.GetType().Name + " has no field " + name);
                object value;
                // The field's type decides what is made. GameObject, Transform and RectTransform
                // fields get a bare object. A Sprite field gets only a sprite named after the
                // field, with no object. Any other type is added as a component, a Button together
                // with its Image. For example, a Text field TxtScore yields a child TxtScore
                // carrying a Text.
                if (f.FieldType == typeof(GameObject))
                {
                    value = Obj(name, parent);
                }
                else if (f.FieldType == typeof(Transform))
                {
                    value = Obj(name, parent).transform;
                }
                else if (f.FieldType == typeof(RectTransform))
                {
                    value = Ui(name, parent).transform;
                }
                else if (f.FieldType == typeof(Sprite))
                {
                    value = new Sprite(name);
                }
                else
                {
                    value = Add(f.FieldType, name, parent, true);
                }
                f.SetValue(target, value);
            }
        }

        public static void Off(params GameObject[] objects)
        {
            foreach (GameObject go in objects)
            {
                go.SetActive(false);
            }
        }

        public static RuntimeAnimatorController Controller(string defaultState, params AnimationClip[] clips)
        {
            // States are keyed by clip name, so of two clips with the same name only the later one
            // is kept. defaultState is only a name and is not checked against the clips.
            RuntimeAnimatorController c = new RuntimeAnimatorController { defaultState = defaultState };
            foreach (AnimationClip clip in clips)
            {
                c.states[clip.name] = clip;
            }
            return c;
        }

        public static AnimationClip Clip(string name, float length, params AnimationEvent[] events)
        {
            AnimationClip clip = new AnimationClip { name = name, length = length };
            clip.events.AddRange(events);
            return clip;
        }

        public static AnimationClip Loop(string name, float length)
        {
            AnimationClip clip = Clip(name, length);
            clip.isLooping = true;
            return clip;
        }

        /// <summary>
        /// An animation event calling a method of the animator's object.
        /// </summary>
        public static AnimationEvent Call(float time, string function, int parameter = 0)
        {
            // The function is named by a string, so a misspelling is not caught here; parameter is
            // passed on as intParameter.
            return new AnimationEvent { time = time, functionName = function, intParameter = parameter };
        }

        /// <summary>
        /// The animator's own object goes inactive at that time.
        /// </summary>
        public static AnimationEvent Hide(float time)
        {
            return new AnimationEvent { time = time, hide = true };
        }

        public static Animator Animate(GameObject go, RuntimeAnimatorController controller)
        {
            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        public static SkeletonData Skeleton(params Spine.Animation[] animations)
        {
            SkeletonData data = new SkeletonData();
            data.Animations.AddRange(animations);
            return data;
        }

        /// <summary>
        /// Events are (time, name) pairs; for example, (1.2f, "catch") is an event named catch at
        /// 1.2 seconds.
        /// </summary>
        public static Spine.Animation Anim(string name, float duration, params (float, string)[] events)
        {
            Spine.Animation a = new Spine.Animation(name, duration);
            foreach ((float time, string evt) in events)
            {
                a.Events.Add(new System.Collections.Generic.KeyValuePair<float, string>(time, evt));
            }
            return a;
        }

        public static SkeletonGraphic Graphic(string name, Transform parent, bool active, params Spine.Animation[] animations)
        {
            SkeletonGraphic g = Add<SkeletonGraphic>(name, parent, active);
            g.skeletonData = Skeleton(animations);
            return g;
        }

        public static AudioClip Sound(string name, float length)
        {
            return new AudioClip(name, length);
        }

        public static void At(Component c, float x, float y)
        {
            // Sets the position relative to the parent, with z set to 0.
            c.transform.localPosition = new Vector3(x, y, 0);
        }

        public static void At(GameObject go, float x, float y)
        {
            go.transform.localPosition = new Vector3(x, y, 0);
        }
    }
}
