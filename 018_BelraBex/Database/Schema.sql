CREATE TABLE SdVenues (
    VenueID int NOT NULL PRIMARY KEY,
    Name nvarchar(100) NULL,
    IsActive bit NOT NULL DEFAULT (1),
    DateCreated datetime NULL DEFAULT (getdate())
)
GO
INSERT INTO SdVenues (VenueID, Name) VALUES (1, N'Test Venue')
GO
