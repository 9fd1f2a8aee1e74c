namespace DraroVo.classes.Enums
{
    /// <summary>Request codes that the hub's fragments start screens with; MainActivity receives their results.</summary>
    public enum HubRequest
    {
        /// <summary>InfoFragment's profile photo (SelectImageActivity).</summary>
        ProfilePhoto = 101,
        /// <summary>ParentingFragment's album cover (ImageCroppActivity).</summary>
        AlbumCover = 73,
        /// <summary>ParentingFragment's first child (ChildInfoActivity, LeaveParenting).</summary>
        FirstChild = 193,
    }
}
