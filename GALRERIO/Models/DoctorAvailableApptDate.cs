/*
 * One open booking date; CalendarDateChar is the form the time lookup takes.
 */
using System;

namespace GALRERIO.Models
{
    public class DoctorAvailableApptDate
    {
        public DateTime? CalendarDate { get; set; }
        public string CalendarDateChar { get; set; }
        public string AvailableApptDate { get; set; }
    }
}
