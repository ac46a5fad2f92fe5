/*
 * Declares the data shapes for calendar events and their participants, nested in a singleton so
 * callers reach them as ZalnoviaCalendar.CalendarEvent and similar. Each event holds plain public
 * fields, and its organizer is stored as a CalendarParticipant. The role, status, type,
 * availability and event status fields take their values from the nested enums. The two static
 * calls report permission as a fixed string and do no work.
 */
using System;

public class ZalnoviaCalendar : HutchSingleton<ZalnoviaCalendar>
{
	public enum CalendarParticipantRole
	{
		k_participantRoleUnknown,
		k_participantRoleRequired,
		k_participantRoleOptional,
		k_participantRoleChair,
		k_participantRoleNonParticipant,
	}
	
	public enum CalendarParticipantStatus
	{
		k_participantStatusUnknown,
		k_participantStatusPending,
		k_participantStatusAccepted,
		k_participantStatusDeclined,
		k_participantStatusTentative,
		k_participantStatusDelegated,
		k_participantStatusCompleted,
		k_participantStatusInProcess,
	}
	
	public enum CalendarParticipantType
	{
		k_participantTypeUnknown,
		k_participantTypePerson,
		k_participantTypeRoom,
		k_participantTypeResource,
		k_participantTypeGroup,
	}
	
	public enum CalendarEventAvailability
	{
		/// <summary>
		/// Numbering starts at -1 here, so Busy is 0, Free 1, Tentative 2 and Unavailable 3, while
		/// the other enums in this class start at 0.
		/// </summary>
		k_eventAvailabilityNotSupported = -1,
        k_eventAvailabilityBusy,
        k_eventAvailabilityFree,
        k_eventAvailabilityTentative,
        k_eventAvailabilityUnavailable,
	}
	
	public enum CalendarEventStatus
	{
		k_eventStatusNone,
		k_eventStatusConfirmed,
		k_eventStatusTentative,
		k_eventStatusCanceled,
	}
	
	public class CalendarParticipant
	{
		public string m_name;
		public ZalnoviaCalendar.CalendarParticipantRole m_participantRole;
		public ZalnoviaCalendar.CalendarParticipantStatus m_participantStatus;
		public ZalnoviaCalendar.CalendarParticipantType m_participantType;
		public string m_url;
	}
	
	public class CalendarEvent
	{
		public string m_eventIdentifier;
		public string m_title;
		public string m_location;
		public ZalnoviaCalendar.CalendarEventAvailability m_availability;
		public DateTime m_startDate;
		public DateTime m_endDate;
		public bool m_allDay;
		public DateTime m_occurrenceDate;
		public bool m_isDetached;
		public ZalnoviaCalendar.CalendarParticipant m_organizer;
		public ZalnoviaCalendar.CalendarEventStatus m_status;
	}

    public static string CalendarPermissionStatus ()
    {
        // The same text comes back on every call, whatever the device.
        return "UNSUPPORTED";
    }

    public static void CalendarRequestAccess ()
    {
    }
}
