/*
 * Mutable record of a report with a title, creation time, author, active flag, category, primary
 * and secondary items and notes, each reached only through a Get/Set method pair that stores the
 * value without checks. Fields start as null, default DateTime and false until set.
 */
using System;

public sealed class ReportEntry
{
    private string title;

    private DateTime createdAt;

    private string author;

    private bool isActive;

    private string category;

    private PurchaseState primaryItem;

    private SecondaryItemInfo secondaryItem;

    private string notes;

    public string GetTitle()
    {
        return this.title;
    }

    public void SetTitle(string value)
    {
        this.title = value;
    }

    public DateTime GetCreatedAt()
    {
        return this.createdAt;
    }

    public void SetCreatedAt(DateTime value)
    {
        this.createdAt = value;
    }

    public string GetAuthor()
    {
        return this.author;
    }

    public void SetAuthor(string value)
    {
        this.author = value;
    }

    public bool GetIsActive()
    {
        return this.isActive;
    }

    public void SetIsActive(bool value)
    {
        this.isActive = value;
    }

    public string GetCategory()
    {
        return this.category;
    }

    public void SetCategory(string value)
    {
        this.category = value;
    }

    public PurchaseState GetPrimaryItem()
    {
        return this.primaryItem;
    }

    public void SetPrimaryItem(PurchaseState value)
    {
        this.primaryItem = value;
    }

    public SecondaryItemInfo GetSecondaryItem()
    {
        return this.secondaryItem;
    }

    public void SetSecondaryItem(SecondaryItemInfo value)
    {
        this.secondaryItem = value;
    }

    public string GetNotes()
    {
        return this.notes;
    }

    public void SetNotes(string value)
    {
        this.notes = value;
    }

    /// <inheritdoc />
    public override string ToString()
    {
        // Prints under the MediaEntity label with short keys: k is the author, m the active flag,
        // r the primary item via its own ToString, j the title; category, creation time, secondary
        // item and notes are left out.
        return $"MediaEntity(k:{GetAuthor()},m:{GetIsActive()},r:{GetPrimaryItem()},j:{GetTitle()})";
    }
}
