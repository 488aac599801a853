using System;

namespace WelroVex
{
    using JalvaVel;

    // The quick booking's dates: arrival, nights and departure keep each other in step, and the free rooms are
    // listed again for the new stay.
    public partial class QuickBook
    {
        private void selectNights(int pNights)
        {
            foreach (SdlCache.ComboStruct lItem in comboBoxNights.Items)
            {
                if (lItem.mID == pNights)
                {
                    comboBoxNights.SelectedItem = lItem;
                    return;
                }
            }
        }

        private int selectedNights()
        {
            return comboBoxNights.SelectedItem == null ? 1 : ((SdlCache.ComboStruct)comboBoxNights.SelectedItem).mID;
        }

        /// <summary>A new number of nights moves the departure (arrival + nights).</summary>
        private void comboBoxNights_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!allowEvents)
                return;
            allowEvents = false;
            dateTimePickerDepartureDate.Value = dateTimePickerArrivalDate.Value.Date.AddDays(selectedNights());
            allowEvents = true;
            loadAvailableRooms();
            updateTotals();
        }

        /// <summary>A new arrival keeps the number of nights and moves the departure with it.</summary>
        private void dateTimePickerArrivalDate_ValueChanged(object sender, EventArgs e)
        {
            if (!allowEvents)
                return;
            allowEvents = false;
            dateTimePickerDepartureDate.Value = dateTimePickerArrivalDate.Value.Date.AddDays(selectedNights());
            allowEvents = true;
            loadAvailableRooms();
            updateTotals();
        }

        /// <summary>A new departure sets the nights; a departure on or before the arrival is moved to the day after it.</summary>
        private void dateTimePickerDepartureDate_ValueChanged(object sender, EventArgs e)
        {
            if (!allowEvents)
                return;
            allowEvents = false;
            if (dateTimePickerDepartureDate.Value.Date <= dateTimePickerArrivalDate.Value.Date)
                dateTimePickerDepartureDate.Value = dateTimePickerArrivalDate.Value.Date.AddDays(1);
            int lNights = (int)(dateTimePickerDepartureDate.Value.Date - dateTimePickerArrivalDate.Value.Date).TotalDays;
            selectNights(lNights);
            allowEvents = true;
            loadAvailableRooms();
            updateTotals();
        }
    }
}
