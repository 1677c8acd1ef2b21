// Stands in for Java.Lang from Mono.Android: the base of every bound Java type and the boxed Java string
// the app passes as a remote config default.
namespace Java.Lang;

public class Object
{
}

public sealed class String(string value) : Object
{
    public override string ToString() => value;
}
