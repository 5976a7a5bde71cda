/*
 * Declares a delegate type for handlers that receive a file name string.
 */
namespace WpfMg2240.cls
{
    public delegate void UpdateFileName(string fileName);
}
