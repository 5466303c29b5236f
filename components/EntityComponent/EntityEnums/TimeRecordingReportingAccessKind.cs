/*
 * TimeRecordingReportingAccessKind has one member, Person; its value is 0, so it is the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum TimeRecordingReportingAccessKind
    {
        Person = 0
    }
}
