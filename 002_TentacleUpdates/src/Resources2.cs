/*
 * Looks up localized strings and one icon that are embedded in this assembly, using a single
 * shared ResourceManager and an optional culture override. GetResourceManager creates the manager
 * the first time it is needed. Every getter after it then asks that manager for one resource and
 * passes it the stored culture. Resource names and the manager's base name are not written out as
 * literals: each one is produced at call time by StringDecoder.Decode from an integer argument.
 * SetCulture changes the culture for every later lookup at once.
 */
using System.Reflection;

/// <summary>
/// Static-only accessor type with sixty-five string getters and one icon getter. The debugger
/// attribute makes the debugger step over its members by default. No instance is ever created or
/// needed, because all of its state sits in the two static fields below.
/// </summary>
[
global::System.Diagnostics.DebuggerNonUserCodeAttribute(),
global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class Resources2 {
    
    /// <summary>
    /// Holds null until the first call to GetResourceManager. After that it is reused for the life
    /// of the process, so the resource sets the manager loads stay cached across all getters.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceManager;
    
    /// <summary>
    /// Holds null unless SetCulture has been called. When null is passed to GetString or GetObject,
    /// ResourceManager resolves the lookup against the thread's current UI culture, so a null here
    /// means each call follows that thread's setting.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    /// <summary>
    /// Lazily builds the shared manager and returns it. There is no lock, so two threads that call
    /// this at the same moment before the field is set may each build a manager. The last
    /// assignment is the one kept. Both are built from the same base name and assembly, so the
    /// results are interchangeable.
    /// </summary>
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceManager, null)) {
            // The base name comes from StringDecoder.Decode, and the manager is bound to the
            // assembly that contains this class. A wrong base name does not fail here. It surfaces
            // later, as a MissingManifestResourceException from the first GetString or GetObject
            // call.
            global::System.Resources.ResourceManager r = new global::System.Resources.ResourceManager(StringDecoder.Decode(-1707847654), typeof(Resources2).Assembly);
            // The field is assigned only after construction finishes. That way a throwing
            // constructor leaves the field null, and the next call tries again.
            resourceManager = r;
        }
        return resourceManager;
    }
    
    /// <summary>
    /// Returns the override exactly as stored, which is null when none was set. It does not report
    /// the culture that lookups actually resolve to.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetCulture() {
        return resourceCulture;
    }
    
    /// <summary>
    /// The value is not checked or copied. It takes effect for every getter in this class from the
    /// next call on, and for all threads, because it is a plain static field. Passing null goes
    /// back to following each thread's current UI culture.
    /// </summary>
    internal static void SetCulture(System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
    
    /// <summary>
    /// GetObject returns an untyped object, which is cast to Icon here. If the entry is absent in
    /// the resolved culture and all of its fallbacks, the result is null and the cast lets null
    /// through. If the entry exists but holds another type, the cast throws InvalidCastException.
    /// </summary>
    internal static System.Drawing.Icon GetIcon() {
        object obj = GetResourceManager().GetObject(StringDecoder.Decode(-1707847191), resourceCulture);
        return ((System.Drawing.Icon)(obj));
    }
    
    /// <summary>
    /// Each string getter decodes its own resource name and fetches it with the stored culture.
    /// GetString falls back from a specific culture to its parent and then to the neutral
    /// resources. It returns null if no level has the name, and it throws InvalidOperationException
    /// if the entry is not a string.
    /// </summary>
    internal static string GetResourceString01() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707847206), resourceCulture);
    }
    
    internal static string GetResourceString02() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707847229), resourceCulture);
    }
    
    internal static string GetResourceString03() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707847253), resourceCulture);
    }
    
    internal static string GetResourceString04() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707847281), resourceCulture);
    }
    
    internal static string GetResourceString05() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707847304), resourceCulture);
    }
    
    internal static string GetResourceString06() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707847325), resourceCulture);
    }
    
    internal static string GetResourceString07() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707847347), resourceCulture);
    }
    
    internal static string GetResourceString08() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707847375), resourceCulture);
    }
    
    internal static string GetResourceString09() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707847401), resourceCulture);
    }
    
    /// <summary>
    /// The name is decoded again on every call; only the manager's resource sets are cached. A
    /// getter called in a tight loop therefore pays the decode cost each time.
    /// </summary>
    internal static string GetResourceString10() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845889), resourceCulture);
    }
    
    internal static string GetResourceString11() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845922), resourceCulture);
    }
    
    internal static string GetResourceString12() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845951), resourceCulture);
    }
    
    internal static string GetResourceString13() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845979), resourceCulture);
    }
    
    internal static string GetResourceString14() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846007), resourceCulture);
    }
    
    internal static string GetResourceString15() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846043), resourceCulture);
    }
    
    internal static string GetResourceString16() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846079), resourceCulture);
    }
    
    internal static string GetResourceString17() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846104), resourceCulture);
    }
    
    internal static string GetResourceString18() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846123), resourceCulture);
    }
    
    /// <summary>
    /// All getters share one manager and one culture, so their results are always drawn from the
    /// same resource set for a given culture. Two getters passing the same integer would return the
    /// same entry.
    /// </summary>
    internal static string GetResourceString19() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845641), resourceCulture);
    }
    
    internal static string GetResourceString20() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845667), resourceCulture);
    }
    
    internal static string GetResourceString21() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845690), resourceCulture);
    }
    
    internal static string GetResourceString22() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845724), resourceCulture);
    }
    
    internal static string GetResourceString23() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845747), resourceCulture);
    }
    
    internal static string GetResourceString24() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845773), resourceCulture);
    }
    
    internal static string GetResourceString25() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845807), resourceCulture);
    }
    
    internal static string GetResourceString26() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845828), resourceCulture);
    }
    
    internal static string GetResourceString27() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845858), resourceCulture);
    }
    
    internal static string GetResourceString28() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845883), resourceCulture);
    }
    
    /// <summary>
    /// Since the culture is read when the call is made, changing it with SetCulture between two
    /// calls to this getter can return two different strings for the same name.
    /// </summary>
    internal static string GetResourceString29() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846419), resourceCulture);
    }
    
    internal static string GetResourceString30() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846440), resourceCulture);
    }
    
    internal static string GetResourceString31() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846466), resourceCulture);
    }
    
    internal static string GetResourceString32() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846492), resourceCulture);
    }
    
    internal static string GetResourceString33() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846519), resourceCulture);
    }
    
    internal static string GetResourceString34() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846540), resourceCulture);
    }
    
    internal static string GetResourceString35() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846564), resourceCulture);
    }
    
    internal static string GetResourceString36() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846585), resourceCulture);
    }
    
    internal static string GetResourceString37() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846611), resourceCulture);
    }
    
    internal static string GetResourceString38() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846637), resourceCulture);
    }
    
    internal static string GetResourceString39() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846656), resourceCulture);
    }
    
    /// <summary>
    /// A missing satellite assembly for the chosen culture does not throw. The lookup falls back to
    /// the neutral resources embedded in this assembly.
    /// </summary>
    internal static string GetResourceString40() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846170), resourceCulture);
    }
    
    internal static string GetResourceString41() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846192), resourceCulture);
    }
    
    internal static string GetResourceString42() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846219), resourceCulture);
    }
    
    internal static string GetResourceString43() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846240), resourceCulture);
    }
    
    internal static string GetResourceString44() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846262), resourceCulture);
    }
    
    internal static string GetResourceString45() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846287), resourceCulture);
    }
    
    internal static string GetResourceString46() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846310), resourceCulture);
    }
    
    internal static string GetResourceString47() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846328), resourceCulture);
    }
    
    internal static string GetResourceString48() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846351), resourceCulture);
    }
    
    internal static string GetResourceString49() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846375), resourceCulture);
    }
    
    internal static string GetResourceString50() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707846398), resourceCulture);
    }
    
    /// <summary>
    /// If the resources cannot be found at the neutral level, this call throws
    /// MissingManifestResourceException rather than returning null.
    /// </summary>
    internal static string GetResourceString51() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844886), resourceCulture);
    }
    
    internal static string GetResourceString52() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844912), resourceCulture);
    }
    
    internal static string GetResourceString53() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844934), resourceCulture);
    }
    
    internal static string GetResourceString54() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844958), resourceCulture);
    }
    
    internal static string GetResourceString55() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844986), resourceCulture);
    }
    
    internal static string GetResourceString56() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845011), resourceCulture);
    }
    
    internal static string GetResourceString57() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845037), resourceCulture);
    }
    
    internal static string GetResourceString58() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845057), resourceCulture);
    }
    
    internal static string GetResourceString59() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845086), resourceCulture);
    }
    
    internal static string GetResourceString60() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707845111), resourceCulture);
    }
    
    /// <summary>
    /// A null result here means the name was found at no culture level. Callers that format or
    /// concatenate the value need to handle that case.
    /// </summary>
    internal static string GetResourceString61() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844619), resourceCulture);
    }
    
    internal static string GetResourceString62() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844641), resourceCulture);
    }
    
    internal static string GetResourceString63() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844664), resourceCulture);
    }
    
    internal static string GetResourceString64() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844686), resourceCulture);
    }
    
    /// <summary>
    /// This is the last string getter and behaves like all the others. A caller that stores its
    /// result keeps the old language after a later SetCulture call, unless it calls the getter
    /// again.
    /// </summary>
    internal static string GetResourceString65() {
        return GetResourceManager().GetString(StringDecoder.Decode(-1707844708), resourceCulture);
    }
}
