/*
 * Names picture sizes. The members are lowercase, so ToString gives exactly square, small, normal
 * or large.
 */
namespace SocialModule.Network
{
    public enum PictureSize
    {
        square,
        small,
        normal,
        large
    }
}
