/*
 * Declares the two command bar kinds, Application and Form.
 */
namespace GaldaVel.Controls
{
    public enum CommandBarType
    {
        Application,
        Form
    }
}
