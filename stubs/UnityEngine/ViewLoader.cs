// Stand-in for Unity's prefab and asset-bundle formats: a plain-text "view" file parsed into prefab objects.
//
// The view format (UTF-8 text):
//
//   # comment lines start with '#'; blank lines are ignored
//   LoginUI                                   a line without indentation starts a prefab root; a file may hold several
//   	G01                                    a child is indented one level deeper than its parent (tabs or spaces)
//   		B01 | UIButton | BoxCollider       components follow the object name, each after " | "
//   		Label | UILabel text="開始遊戲"     member assignments follow the component name: name=value,
//   		                                   the value in double quotes when it holds spaces (\" and \n inside quotes)
//   	~Effect01                              a leading '~' makes the object inactive
//   	Item | PrefabControl _prefab=UI_main   a reference: another prefab root of this file, else a root of a loaded
//   	                                       asset bundle, else a slash path below this object's own root
//   	Panel | GameObject layer=5             "GameObject" as component name assigns members of the object itself
//
// Object names may contain spaces; only " | " separates components. A component name is a type's simple (or full)
// name, looked up over all loaded assemblies. Members may be public or private fields or properties, of the type or
// a base type. A value is read by the member's type: string, number, bool, enum (name), Vector2/Vector3 "x,y,z",
// Vector4 "x,y,z,w", Color "r,g,b[,a]", GameObject/Transform/Component reference (a Component member gets the referenced object's
// component of that type), or an array/List of those, items separated by ','.
// Components of a view get constructed, but no Awake runs until the view is instantiated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class ViewLoader
	{
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		public static List<GameObject> Parse(string text, string source)
		{
			var roots = new List<GameObject>();
			var pending = new List<Action>();
			var stack = new List<KeyValuePair<int, GameObject>>();
			string[] lines = text.Replace("\r", "").Split('\n');
			for (int n = 0; n < lines.Length; n++)
			{
				string line = lines[n];
				string trimmed = line.Trim();
				if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
				int indent = 0;
				foreach (char ch in line)
				{
					if (ch == '\t') indent += 4;
					else if (ch == ' ') indent++;
					else break;
				}
				while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);

				string[] parts = trimmed.Split(new[] { " | " }, StringSplitOptions.None);
				string name = parts[0].Trim();
				bool inactive = name.StartsWith("~");
				if (inactive) name = name.Substring(1).Trim();
				var go = new GameObject(name, false);
				go._activeSelf = !inactive;
				if (stack.Count > 0) go.transform.AttachTo(stack[stack.Count - 1].Value.transform);
				else roots.Add(go);
				stack.Add(new KeyValuePair<int, GameObject>(indent, go));

				string where = source + ":" + (n + 1);
				for (int i = 1; i < parts.Length; i++)
					AddComponent(go, parts[i].Trim(), where, roots, pending);
			}
			foreach (Action resolve in pending) resolve();
			return roots;
		}

		static void AddComponent(GameObject go, string spec, string where, List<GameObject> roots, List<Action> pending)
		{
			List<string> tokens = Tokenize(spec);
			if (tokens.Count == 0) return;
			object target;
			if (tokens[0] == "GameObject") target = go;
			else
			{
				Type type = FindType(tokens[0]);
				if (type == null)
				{
					Debug.LogError(where + ": unknown component " + tokens[0]);
					return;
				}
				target = go.AddComponent(type);
			}
			for (int i = 1; i < tokens.Count; i++)
			{
				int eq = tokens[i].IndexOf('=');
				if (eq <= 0)
				{
					Debug.LogError(where + ": expected name=value, got " + tokens[i]);
					continue;
				}
				Assign(target, tokens[i].Substring(0, eq), tokens[i].Substring(eq + 1), go, where, roots, pending);
			}
		}

		// Splits on spaces outside double quotes; quotes are removed, \" and \n inside quotes kept as '"' and newline.
		static List<string> Tokenize(string spec)
		{
			var tokens = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < spec.Length; i++)
			{
				char c = spec[i];
				if (quoted && c == '\\' && i + 1 < spec.Length)
				{
					char e = spec[++i];
					sb.Append(e == 'n' ? '\n' : e);
				}
				else if (c == '"') { quoted = !quoted; any = true; }
				else if (c == ' ' && !quoted)
				{
					if (sb.Length > 0 || any) tokens.Add(sb.ToString());
					sb.Clear();
					any = false;
				}
				else sb.Append(c);
			}
			if (sb.Length > 0 || any) tokens.Add(sb.ToString());
			return tokens;
		}

		static Type FindType(string name)
		{
			if (_types.TryGetValue(name, out Type found)) return found;
			found = Search(name);
			if (found == null)
			{
				LoadReferencedAssemblies();
				found = Search(name);
			}
			if (found != null) _types[name] = found;
			return found;
		}

		// An assembly whose types no code has touched yet (NGUI, say) is not loaded; load what loaded ones reference.
		static void LoadReferencedAssemblies()
		{
			var seen = new HashSet<string>();
			var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (queue.Count > 0)
			{
				Assembly asm = queue.Dequeue();
				if (!seen.Add(asm.FullName) || asm.FullName.StartsWith("System") || asm.FullName.StartsWith("Microsoft")) continue;
				foreach (AssemblyName reference in asm.GetReferencedAssemblies())
				{
					if (seen.Contains(reference.FullName)) continue;
					try { queue.Enqueue(Assembly.Load(reference)); }
					catch (Exception) { }
				}
			}
		}

		static Type Search(string name)
		{
			Type found = null;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
					{
						found = t;
						break;
					}
				if (found != null) break;
			}
			return found;
		}

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static void Assign(object target, string member, string value, GameObject go, string where, List<GameObject> roots, List<Action> pending)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(member, Members);
				PropertyInfo p = f == null ? t.GetProperty(member, Members) : null;
				if (f == null && (p == null || !p.CanWrite)) continue;
				Type type = f != null ? f.FieldType : p.PropertyType;
				Action<object> set = v =>
				{
					try
					{
						if (f != null) f.SetValue(target, v);
						else p.SetValue(target, v);
					}
					catch (Exception e)
					{
						Debug.LogError(where + ": cannot set " + member + ": " + (e.InnerException ?? e).Message);
					}
				};
				if (IsReference(type) || IsReference(ElementType(type)))
					pending.Add(() => set(Convert(type, value, go, where, roots)));
				else
					set(Convert(type, value, go, where, roots));
				return;
			}
			Debug.LogError(where + ": " + target.GetType().Name + " has no member " + member);
		}

		static bool IsReference(Type t) { return t != null && typeof(Object).IsAssignableFrom(t) && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)); }

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}

		static object Convert(Type type, string value, GameObject go, string where, List<GameObject> roots)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (type == typeof(string)) return value;
			if (type.IsEnum) return Enum.Parse(type, value, true);
			if (type == typeof(Vector3) || type == typeof(Vector2))
			{
				float[] v = Floats(value, 3);
				return type == typeof(Vector3) ? (object)new Vector3(v[0], v[1], v[2]) : new Vector2(v[0], v[1]);
			}
			if (type == typeof(Vector4))
			{
				float[] v = Floats(value, 4);
				return new Vector4(v[0], v[1], v[2], v[3]);
			}
			if (type == typeof(Color))
			{
				float[] v = Floats(value + (value.Split(',').Length == 3 ? ",1" : ""), 4);
				return new Color(v[0], v[1], v[2], v[3]);
			}
			if (IsReference(type)) return Reference(type, value, go, where, roots);
			Type element = ElementType(type);
			if (element != null)
			{
				string[] items = value.Length == 0 ? new string[0] : value.Split(',');
				IList list = type.IsArray ? (IList)Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Length; i++)
				{
					object item = Convert(element, items[i].Trim(), go, where, roots);
					if (type.IsArray) list[i] = item;
					else list.Add(item);
				}
				return list;
			}
			return System.Convert.ChangeType(value, type, inv);
		}

		static float[] Floats(string value, int count)
		{
			var result = new float[count];
			string[] parts = value.Split(',');
			for (int i = 0; i < count && i < parts.Length; i++)
				result[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
			return result;
		}

		static object Reference(Type type, string name, GameObject go, string where, List<GameObject> roots)
		{
			GameObject found = roots.Find(r => r.name == name);
			if (found == null)
				foreach (AssetBundle bundle in AssetBundle.Loaded)
				{
					found = bundle._roots.Find(r => r.name == name);
					if (found != null) break;
				}
			if (found == null) found = go.transform.root.Find(name)?.gameObject;
			if (found == null)
			{
				Debug.LogError(where + ": no view object named " + name);
				return null;
			}
			if (type == typeof(GameObject)) return found;
			Component c = found.GetComponent(type);
			if (c == null) Debug.LogError(where + ": " + name + " has no " + type.Name);
			return c;
		}
	}
}
