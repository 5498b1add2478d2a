/*
 * Identifies a picture by its name and date and gives it value equality, so two descriptors built
 * separately for the same picture compare equal.
 */
namespace RalteNia.PhotoTouch.Model.State
{
    using System;

    public class PictureDescriptor
    {
        public string Name { get; set; }
        public DateTime Date { get; set; }

        public PictureDescriptor()
        {
        }

        public PictureDescriptor(string name, DateTime date)
        {
            Name = name;
            Date = date;
        }

        public override bool Equals(object obj)
        {
            PictureDescriptor picture = obj as PictureDescriptor;
            if (picture == null)
            {
                return false;
            }
            else
            {
                return Equals(picture);
            }
        }

        public bool Equals(PictureDescriptor picture)
        {
            if (picture.Name != Name)
            {
                return false;
            }

            if (picture.Date != Date)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Sums the two field hashes, so descriptors that are Equal always hash alike, as
            // hash-based collections require.
            return Name.GetHashCode() + Date.GetHashCode();
        }
    }
}
