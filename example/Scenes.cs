/*
 * Builds the engine's scenes in code. Register ties each scene name to a builder that the engine
 * runs on load. Each builder is made of small helpers that create an object, add components and
 * set the fields the game scripts read. Buttons send a tap to a handler named by a string on a
 * target object, and every button shares one click sound. Each menu gets its own cameras, a shade
 * and a centred panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The scenes as the engine's scene files would hold them, built in code with the game's own
	/// classes: every object active at load, every field a script reads set, every button wired to its
	/// handler. Sizes are plain numbers; there is no art.
	/// </summary>
	public static partial class Scenes
	{
		static readonly Location.Type[] places = { Location.Type.City, Location.Type.Cave, Location.Type.Woods, Location.Type.Island };
		static readonly Settings.Character[] characters = { Settings.Character.Runner, Settings.Character.Skater, Settings.Character.Robot };

		public static void Register()
		{
			// Program passes its first argument to LoadScene, so these three names are the scenes
			// it can ask for, and Loading is the one used when no argument is given.
			Engine.RegisterScene("Loading", BuildLoading);
			Engine.RegisterScene("Game", BuildGame);
			Engine.RegisterScene("Samples", BuildSamples);
		}

		// Building blocks

		static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
		{
			GameObject go = new GameObject(name);
			// The parent is set before the position, so x, y and z are world coordinates, and the
			// child lands there wherever its parent is.
			if (parent != null) go.transform.parent = parent.transform;
			go.transform.position = new Vector3(x, y, z);
			return go;
		}

		static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

		static tk2dSprite Sprite(GameObject go, float width, float height)
		{
			tk2dSprite sprite = Add<tk2dSprite>(go);
			sprite.size = new Vector2(width, height);
			return sprite;
		}

		static tk2dSprite Sprite(string name, GameObject parent, float width, float height, float x = 0, float y = 0)
		{
			return Sprite(Obj(name, parent, x, y), width, height);
		}

		static BoxCollider Box(GameObject go, float width, float height, string tag)
		{
			BoxCollider box = Add<BoxCollider>(go);
			// Only the width and height come from the caller; the depth is always 10.
			box.size = new Vector3(width, height, 10);
			go.tag = tag;
			return box;
		}

		static tk2dTextMesh Text(string name, GameObject parent, string text = "", float x = 0, float y = 0)
		{
			tk2dTextMesh mesh = Add<tk2dTextMesh>(Obj(name, parent, x, y));
			mesh.text = text;
			return mesh;
		}

		/// <summary>A label that shows a string of the current language.</summary>
		static tk2dTextMesh Label(string name, GameObject parent, EvlalixStrings id, float x = 0, float y = 0)
		{
			tk2dTextMesh mesh = Text(name, parent, "", x, y);
			// The text starts empty, and StringManagerComponent fills it with the current
			// language's string in OnEnable, so a language change updates it later too.
			Add<StringManagerComponent>(mesh.gameObject).stringId = id;
			return mesh;
		}

		static tk2dUIItem Button(string name, GameObject parent, Component target, string handler, float x = 0, float y = 0)
		{
			GameObject go = Obj(name, parent, x, y);
			// Every button gets the same 120 by 60 sprite, whatever it shows.
			Sprite(go, 120, 60);
			tk2dUIItem item = Add<tk2dUIItem>(go);
			item.target = target.gameObject;
			item.handler = handler;
			// The click clip is a single shared static, so every button plays the same sound.
			Add<tk2dUISoundItem>(go).clip = click;
			return item;
		}

		static tk2dUIToggleButton Toggle(string name, GameObject parent, Component target, string handler, float x, float y)
		{
			// A toggle is a full button with its target, handler, sprite and sound, plus the
			// toggle component on the same object.
			return Add<tk2dUIToggleButton>(Button(name, parent, target, handler, x, y).gameObject);
		}

		static AnimatedItem Slide(Component item, AnimatedItem.Direction direction)
		{
			AnimatedItem animated = Add<AnimatedItem>(item.gameObject);
			animated.direction = direction;
			return animated;
		}

		/// <summary>A menu root: its own camera and UI camera, as each menu has in the scene.</summary>
		static GameObject Camera(string name)
		{
			GameObject go = Obj(name);
			Add<tk2dCamera>(go);
			Add<tk2dUICamera>(go);
			return go;
		}

		static T Menu<T>(string name) where T : PopUpMenu
		{
			// The menu component goes on the camera object, so the shade and any panels are
			// children of the camera.
			T menu = Add<T>(Camera(name));
			menu.blackLayer = Add<tk2dSlicedSprite>(Obj(name + "Shade", menu.gameObject, 480, 320, 5));
			menu.backSound = new AudioClip();
			return menu;
		}

		static GameObject Panel(string name, GameObject parent)
		{
			GameObject panel = Obj(name, parent, 480, 320);
			Add<tk2dCameraAnchor>(panel).AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
			return panel;
		}

		static AudioClip Sound(string name) { return new AudioClip { name = name }; }

		static readonly AudioClip click = Sound("click");

		// Loading and samples

		static void BuildLoading()
		{
			GameObject go = Camera("Loading");
			Loading loading = Add<Loading>(go);
			// The GUIText sits on the camera object itself, while the text mesh is a child of that
			// object.
			loading.text = Add<GUIText>(go);
			loading.txtLoading = Text("LoadingText", go, "", 480, 320);
		}

		static void BuildSamples()
		{
			// The two moving samples are root objects of the same 50 by 50 size, on one row 200
			// apart in x.
			Add<MoveSample>(Sprite("MoveSample", null, 50, 50, 100, 300).gameObject);
			Add<RotateSample>(Sprite("RotateSample", null, 50, 50, 300, 300).gameObject);
			Add<SampleInfo>(Obj("SampleInfo"));
		}
	}
}
