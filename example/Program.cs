// The start: registers the build's scene, builds one level and runs it with scripted input.
public static class Program
{
    public static void Main() { }
}
