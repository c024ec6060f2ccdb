/* Stand-in for the native plug-in "native" that CallNativeCode calls through DllImport:
   built into libnative.so by Game.csproj. */
float add(float x, float y)
{
	return x + y;
}
