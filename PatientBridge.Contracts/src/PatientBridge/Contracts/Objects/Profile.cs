/*
 * Holds one profile's settings for a window. These settings say which UI elements supply patient
 * data and address data. Boolean switches and format strings sit alongside the name, birthday, sex
 * and town fields.
 */
using System;

namespace PatientBridge.Contracts.Objects
{
    /// <summary>
    /// Being abstract, it can only be created through a derived type, such as the one
    /// IProvideUiElement.CreateProfile returns.
    /// </summary>
    public abstract class Profile
    {
        #region Properties
        //Allgemein
        public Guid ParserId { get; set; }
        public string ProfileName { get; set; }
        /// <summary>
        /// Guid properties start as Guid.Empty until they are assigned.
        /// </summary>
        public Guid Id { get; set; }
        public WindowInfo Window { get; set; }

        //Patientenfläche
        public IUiElement PatientId { get; set; }
        public IUiElement Title { get; set; }
        public IUiElement Name { get; set; }
        public bool SeperateName { get; set; }
        public bool CombinedName { get; set; }
        public string NameFormat { get; set; }
        public IUiElement FirstName { get; set; }
        public IUiElement LastName { get; set; }
        public IUiElement BirthDay { get; set; }
        public string DateFormat { get; set; }
        public IUiElement Male { get; set; }
        public IUiElement Female { get; set; }
        public IUiElement Sex { get; set; }
        public string MaleText { get; set; }
        public string FemaleText { get; set; }

        //Adresse
        public IUiElement Street { get; set; }
        public bool SeperateStreetAddon { get; set; }
        public IUiElement StreetAddon { get; set; }
        public IUiElement Telephone { get; set; }
        public IUiElement TownAndZip { get; set; }
        public bool SeperateZipCode { get; set; }
        public bool CombinedZipCodeTown { get; set; }
        public string TownFormat { get; set; }
        public IUiElement Town { get; set; }
        public IUiElement ZipCode { get; set; }
        #endregion
    }
}
