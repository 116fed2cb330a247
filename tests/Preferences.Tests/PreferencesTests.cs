/*
 * Tests of the preferences framework through PreferencesManager, each on a settings file of its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using QUAREVIA.Metadata.Service.Preferences;
using QUAREVIA.Metadata.Service.PreferencesContract;
using Xunit;

namespace Preferences.Tests
{
    /// <summary>
    /// Volume stores an int with the text default "7"; the first test reads it back as the number
    /// 7, so the default text is converted to the declared value type.
    /// </summary>
    [PreferenceNamespace("Test"), PreferenceValueType(typeof(int)), DefaultValue("7")]
    public class Volume : PreferencesPropertyDescriptor { }

    [PreferenceNamespace("Test"), PreferenceValueType(typeof(string)), DefaultValue("none")]
    public class Title : PreferencesPropertyDescriptor { }

    /// <summary>
    /// Global has no default and is limited to the general context: InvalidPreferencesAreRefused
    /// creates it on the global context but expects InvalidOperationException on a child context.
    /// </summary>
    [PreferenceNamespace("Test"), PreferenceValueType(typeof(bool)), GeneralContextUseOnly]
    public class Global : PreferencesPropertyDescriptor { }

    /// <summary>
    /// NoValueType and NoNamespace each lack one of the two attributes the other descriptors carry,
    /// and the last test expects constructing either to throw InvalidOperationException.
    /// </summary>
    [PreferenceNamespace("Test")]
    public class NoValueType : PreferencesPropertyDescriptor { }

    [PreferenceValueType(typeof(int))]
    public class NoNamespace : PreferencesPropertyDescriptor { }

    /// <summary>
    /// Only Volume and Title carry a Preference attribute, yet the tests use VolumeChanged,
    /// ResetVolume and IsVolumeDefault on the built object and see them act on Volume: the event
    /// fires when it is set, reset brings back the inherited value, and the flag is true while
    /// nothing is set.
    /// </summary>
    public interface ITestPreferences : IPreferencesBase
    {
        [Preference(typeof(Volume))]
        int Volume { get; set; }

        event EventHandler VolumeChanged;

        void ResetVolume();

        bool IsVolumeDefault { get; }

        [Preference(typeof(Title))]
        string Title { get; set; }
    }

    public interface IGlobalPreferences : IPreferencesBase
    {
        [Preference(typeof(Global))]
        bool Global { get; set; }
    }

    /// <summary>
    /// Declares long against a descriptor whose value type is int, and the last test expects
    /// CreatePreferences to throw InvalidOperationException for that mismatch.
    /// </summary>
    public interface IWrongTypePreferences : IPreferencesBase
    {
        [Preference(typeof(Volume))]
        long Volume { get; set; }
    }

    /// <summary>
    /// Shape is stored in two ways below: as binary through Outline, and through Marker, whose
    /// default is given as markup text.
    /// </summary>
    [Serializable]
    public class Shape
    {
        public string Name;
        /// <summary>
        /// Initialised here so that an object initialiser such as Points = { 1, 2 } can add to it
        /// directly.
        /// </summary>
        public List<int> Points = new List<int>();
    }

    /// <summary>
    /// Counts how often any Stranger is deserialized; the counter is static, so it sums over the
    /// whole test process, not one test.
    /// </summary>
    [Serializable]
    public class Stranger
    {
        public static int Restored;

        [OnDeserialized]
        private void restored(StreamingContext context)
        {
            Restored++;
        }
    }

    [PreferenceNamespace("Test"), PreferenceValueType(typeof(Shape)), SettingsSerializeAs(SettingsSerializeAs.Binary)]
    public class Outline : PreferencesPropertyDescriptor { }

    /// <summary>
    /// The first test reads Marker.Name as "dot", so this markup default becomes a Shape object
    /// when no value is stored.
    /// </summary>
    [PreferenceNamespace("Test"), PreferenceValueType(typeof(Shape)), DefaultValue("<Shape><Name>dot</Name></Shape>")]
    public class Marker : PreferencesPropertyDescriptor { }

    public static class Foreign
    {
        // Stored under the same name as Outline, with a value of another type.
        [PreferenceNamespace("Test"), PreferenceValueType(typeof(Stranger)), SettingsSerializeAs(SettingsSerializeAs.Binary)]
        public class Outline : PreferencesPropertyDescriptor { }
    }

    public interface IShapePreferences : IPreferencesBase
    {
        [Preference(typeof(Outline))]
        Shape Outline { get; set; }

        [Preference(typeof(Marker))]
        Shape Marker { get; set; }
    }

    public interface IForeignPreferences : IPreferencesBase
    {
        [Preference(typeof(Foreign.Outline))]
        Stranger Outline { get; set; }
    }

    // A descriptor that takes a while to build, so that building an implementation takes a while.
    [PreferenceNamespace("Test"), PreferenceValueType(typeof(int))]
    public class Slow : PreferencesPropertyDescriptor
    {
        public Slow()
        {
            // Each construction blocks for 200 ms, which keeps both threads in
            // ManagersOnTwoThreadsShareOneImplementation inside the first build of
            // IFirstUsePreferences at the same time.
            Thread.Sleep(200);
        }
    }

    // Used by one test alone, so that its implementation is first built there.
    public interface IFirstUsePreferences : IPreferencesBase
    {
        [Preference(typeof(Slow))]
        int Slow { get; set; }
    }

    public class FileManager : PreferencesManager
    {
        /// <summary>
        /// The defaults are kept beside the settings file, at the same path with ".defaults"
        /// appended.
        /// </summary>
        public FileManager(string path) : base(path, path + ".defaults")
        {
        }
    }

    public class PreferencesTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file and returns its name; xUnit builds a new
        /// instance of this class for each test, so every test gets a fresh file.
        /// </summary>
        private readonly string _path = Path.GetTempFileName();

        public void Dispose()
        {
            // xUnit calls Dispose after each test, removing that test's file; the ".defaults" file
            // is not deleted here.
            File.Delete(_path);
        }

        /// <summary>
        /// Shorthand for the ITestPreferences object of a context, used by most tests.
        /// </summary>
        private static ITestPreferences create(IPreferencesManagerBase manager, IPreferencesContext context)
        {
            return manager.CreatePreferences<ITestPreferences>(context);
        }

        [Fact]
        public void PreferencesAreBuiltForTheInterfaceWithDefaults()
        {
            var manager = new FileManager(_path);
            ITestPreferences preferences = create(manager, manager.GetGlobalContext(""));
            Assert.Equal(7, preferences.Volume);
            Assert.Equal("none", preferences.Title);
            Assert.True(preferences.IsVolumeDefault);
            Assert.Equal("dot", manager.CreatePreferences<IShapePreferences>(manager.GetGlobalContext("")).Marker.Name);
        }

        [Fact]
        public void SettingAValueRaisesTheManagerAndPropertyEvents()
        {
            var manager = new FileManager(_path);
            ITestPreferences preferences = create(manager, manager.GetGlobalContext(""));
            var changed = new List<Type>();
            int volumeChanged = 0;
            // PreferenceChanged on the manager reports the descriptor type; VolumeChanged on the
            // object only counts calls, and the test expects it once for one set.
            manager.PreferenceChanged += (sender, e) => changed.Add(e.PreferenceDescriptorType);
            preferences.VolumeChanged += (sender, e) => volumeChanged++;

            preferences.Volume = 3;

            Assert.Equal(3, preferences.Volume);
            Assert.Contains(typeof(Volume), changed);
            Assert.Equal(1, volumeChanged);
        }

        [Fact]
        public void ChildInheritsUntilItSetsItsOwnValue()
        {
            var manager = new FileManager(_path);
            IPreferencesContext global = manager.GetGlobalContext("");
            ITestPreferences parent = create(manager, global);
            ITestPreferences child = create(manager, global.CreateChildContext("child", ""));

            // Trace: parent set to 5, child reads 5 and still counts as default; child set to 9
            // and parent to 6, child keeps 9 and is no longer default; after ResetVolume, child
            // inherits 6 again.
            parent.Volume = 5;
            Assert.Equal(5, child.Volume);
            Assert.True(child.IsVolumeDefault);

            child.Volume = 9;
            parent.Volume = 6;
            Assert.Equal(9, child.Volume);
            Assert.False(child.IsVolumeDefault);

            child.ResetVolume();
            Assert.Equal(6, child.Volume);
        }

        [Fact]
        public void SavedValuesAreReadBackByANewManager()
        {
            var manager = new FileManager(_path);
            IPreferencesContext global = manager.GetGlobalContext("");
            create(manager, global).Title = "saved";
            create(manager, global.CreateChildContext("child", "")).Volume = 2;
            // Save writes the values to the file so that a second manager on the same path can
            // load them; Volume was set only in the child, so the reread global context still
            // shows the default 7.
            manager.Save();

            var reread = new FileManager(_path);
            IPreferencesContext rereadGlobal = reread.GetGlobalContext("");
            Assert.Equal("saved", create(reread, rereadGlobal).Title);
            Assert.Equal(2, create(reread, rereadGlobal.CreateChildContext("child", "")).Volume);
            Assert.Equal(7, create(reread, rereadGlobal).Volume);
        }

        [Fact]
        public void ContextsAreCopiedMovedAndDeleted()
        {
            var manager = new FileManager(_path);
            IPreferencesContext global = manager.GetGlobalContext("");
            IPreferencesContext first = global.CreateChildContext("first", "");
            IPreferencesContext second = global.CreateChildContext("second", "");
            IPreferencesContext third = global.CreateChildContext("third", "");
            create(manager, first).Volume = 1;

            // Copy leaves the source value in place, Move clears it from the source (second falls
            // back to 7), and Delete does the same for first.
            manager.Copy(first, second);
            Assert.Equal(1, create(manager, second).Volume);
            Assert.Equal(1, create(manager, first).Volume);

            manager.Move(second, third);
            Assert.Equal(1, create(manager, third).Volume);
            Assert.Equal(7, create(manager, second).Volume);

            manager.Delete(first);
            Assert.Equal(7, create(manager, first).Volume);
            // Moving the deleted first into a new child of kind "Kind" is expected to throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => manager.Move(first, global.CreateChildContext("typed", "Kind")));
        }

        [Fact]
        public void ACopiedKindedContextKeepsTheValueItInheritedFromItsKind()
        {
            var manager = new FileManager(_path);
            IPreferencesContext global = manager.GetGlobalContext("");
            IPreferencesContext source = global.CreateChildContext("source", "");
            IPreferencesContext copy = global.CreateChildContext("copy", "");
            // The leaf has kind "two words", and the global context obtained for that kind
            // supplies its value: setting 3 there shows up in the leaf.
            ITestPreferences leaf = create(manager, source.CreateChildContext("leaf", "two words"));
            ITestPreferences kindGlobal = create(manager, manager.GetGlobalContext("two words"));
            kindGlobal.Volume = 3;
            Assert.Equal(3, leaf.Volume);

            manager.Copy(source, copy);
            // After the copy, the kind's global value changes to 4, yet the copied leaf reads 3,
            // so the value it inherited at copy time was copied along with it.
            kindGlobal.Volume = 4;

            Assert.Equal(3, create(manager, copy.CreateChildContext("leaf", "two words")).Volume);
        }

        [Fact]
        public void AContextIsWrittenAndReadAsText()
        {
            var manager = new FileManager(_path);
            IPreferencesContext global = manager.GetGlobalContext("");
            IPreferencesContext source = global.CreateChildContext("source", "");
            IPreferencesContext target = global.CreateChildContext("target", "");
            create(manager, source).Title = "text";
            create(manager, target).Volume = 4;

            // Write turns a context into text and Read loads that text into another context;
            // target had Volume 4 beforehand and reads 7 afterwards, so Read replaces what target
            // held instead of merging.
            var writer = new StringWriter();
            manager.Write(source, writer);
            manager.Read(target, new StringReader(writer.ToString()));

            ITestPreferences read = create(manager, target);
            Assert.Equal("text", read.Title);
            Assert.Equal(7, read.Volume);
        }

        [Fact]
        public void PreviewChangesReachTheManagerOnlyOnCommit()
        {
            var manager = new FileManager(_path);
            ITestPreferences main = create(manager, manager.GetGlobalContext(""));
            IPreviewPreferencesManager preview = manager.CreatePreview();
            IPreferencesContext previewGlobal = preview.GetGlobalContext("");
            ITestPreferences previewed = create(preview, previewGlobal);

            previewed.Volume = 11;
            // The preview is a separate manager: before Commit the main manager still reads the
            // default 7, and after Commit it reads 11.
            preview.AssignToContext(previewed, previewGlobal);
            Assert.Equal(7, main.Volume);

            preview.Commit();
            Assert.Equal(11, main.Volume);
        }

        [Fact]
        public void BinaryValuesAreReadBackAndOnlyAsTheirOwnType()
        {
            var manager = new FileManager(_path);
            IPreferencesContext global = manager.GetGlobalContext("");
            // The Stranger is stored in the "foreign" child under the same setting name that Shape
            // uses in the global context.
            manager.CreatePreferences<IForeignPreferences>(global.CreateChildContext("foreign", "")).Outline = new Stranger();
            manager.CreatePreferences<IShapePreferences>(global).Outline = new Shape { Name = "square", Points = { 1, 2 } };
            manager.Save();

            var reread = new FileManager(_path);
            IPreferencesContext rereadGlobal = reread.GetGlobalContext("");
            Shape shape = reread.CreatePreferences<IShapePreferences>(rereadGlobal).Outline;
            Assert.Equal("square", shape.Name);
            Assert.Equal(new[] { 1, 2 }, shape.Points);
            // The exception comes from CreatePreferences itself, not from reading Outline later,
            // and Restored stays at 0, so the stored Stranger is never deserialized.
            Assert.Throws<SerializationException>(() => reread.CreatePreferences<IShapePreferences>(rereadGlobal.CreateChildContext("foreign", "")));
            Assert.Equal(0, Stranger.Restored);
        }

        [Fact]
        public void ManagersOnTwoThreadsShareOneImplementation()
        {
            // The barrier releases both threads together, so they ask for the implementation of
            // IFirstUsePreferences at about the same moment.
            var barrier = new Barrier(2);
            var types = new Type[2];
            var threads = new Thread[2];
            for (int i = 0; i < 2; i++)
            {
                // The loop variable i is shared by every iteration of the for loop, so each
                // closure gets its own copy; otherwise a thread could read 2 and write past the
                // end of types.
                int index = i;
                threads[i] = new Thread(() =>
                {
                    // Each thread uses its own file, _path0 or _path1, and deletes it itself,
                    // because Dispose removes only _path.
                    var manager = new FileManager(_path + index);
                    barrier.SignalAndWait();
                    types[index] = manager.CreatePreferences<IFirstUsePreferences>(manager.GetGlobalContext("")).GetType();
                    File.Delete(_path + index);
                });
                threads[i].Start();
            }
            foreach (Thread thread in threads)
            {
                thread.Join();
            }

            // Assert.Same requires the very same Type object, so the implementation built for the
            // interface is shared across the two managers rather than built once per manager.
            Assert.Same(types[0], types[1]);
        }

        [Fact]
        public void InvalidPreferencesAreRefused()
        {
            var manager = new FileManager(_path);
            IPreferencesContext global = manager.GetGlobalContext("");
            // An interface limited to the general context is accepted on the global context
            // itself; the refusals follow.
            Assert.True(manager.CreatePreferences<IGlobalPreferences>(global) != null);
            Assert.Throws<InvalidOperationException>(() => manager.CreatePreferences<IGlobalPreferences>(global.CreateChildContext("child", "")));
            Assert.Throws<InvalidOperationException>(() => manager.CreatePreferences<IWrongTypePreferences>(global));
            Assert.Throws<InvalidOperationException>(() => new NoValueType());
            Assert.Throws<InvalidOperationException>(() => new NoNamespace());
        }
    }
}
